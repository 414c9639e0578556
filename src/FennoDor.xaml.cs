using System;using System.Collections.Generic;using System.Collections.ObjectModel;using System.ComponentModel;using System.Diagnostics;using System.Windows;using System.Windows.Controls;using Tekla.Structures.Dialog.UIControls;using System.IO;using System.Linq;using System.Windows.Input;using System.Windows.Media.Imaging;using pelnovel;using Tekla.Structures.Dialog;using System.Windows.Navigation;
namespace FennoDor{
public partial class FennoDor: PluginWindowBase{public FennoDorViewModel DataModel;
private void AddItemMark3Right(string mark) => DataModel.LbMark3RightB.Add(mark);
private void AddItemMark4Right(string mark) => DataModel.LbMark4RightB.Add(mark);

public static string mark1Items=string.Empty;

public List<string> envDirectories=new List<string>();private List<string> udaFiles; public string[] separator;public FennoDor(FennoDorViewModel dataModel){Loc.Localization =new CSLocalization("pelnovel");InitializeComponent();DataModel=dataModel;new UIHelp(this,"fennodor");new UIPosition(this);
DataModel.ProtectedString=Constants.GetProtectedVersion();
this.envDirectories=EnvironmentFiles.GetStandardPropertyFileDirectories();
this.udaFiles=EnvironmentFiles.GetMultiDirectoryFileList(this.envDirectories,"*.uda");
this.DataModel.InitializeSeparator();this.separator=this.DataModel.Separator;

Mark1Items.Visibility=Visibility.Hidden;

Mark2Items.Visibility=Visibility.Hidden;}
/// <summary>
/// Splits the given text by the separator defined in the DataModel and returns the entries to show in the right list box. Entries with their own text return that text, the others the matching entry of the left list box.
/// </summary>
public List<string> LoadDataFromTextBoxToListBoxRight(string textBox, ObservableCollection<string> leftListBox){
string attributes=textBox;List<int> drawingPartCodeValue=new List<int>{Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Template), Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Text),Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.UDA),Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Symbol)};

string[] attributesSplit=attributes.Split(this.separator,StringSplitOptions.RemoveEmptyEntries);string[] spliter=new string[]{"<>"};List<string> maklove=new List<string>();if (attributesSplit.Length!=0){for (int i = 0; i < attributesSplit.Length; i++){string[] loadData=attributesSplit[i].Split(spliter,StringSplitOptions.RemoveEmptyEntries);int index=-1;if (loadData.Length!=0){
if (loadData.Length>1){if (int.TryParse(loadData[0],out index)){if (loadData.Length==2 && drawingPartCodeValue.Contains(index)){maklove.Add(loadData[1]);}else{maklove.Add(leftListBox[index]);}}}else{if (int.TryParse(attributesSplit[i],out index)){maklove.Add(leftListBox[index]);}}}}}return maklove;}private void AddOrRemovePropertyAttribute(ObservableCollection<string> listBoxRight,ObservableCollection<string> listBoxLeft,ref string leftStringBuilder, int insertionIndex,int listBoxType){
bool inseartingItem=false;List<int> drawingPartCodeValue=new List<int>{Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Template), Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Text),Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.UDA),Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Symbol)};

if (!drawingPartCodeValue.Contains(insertionIndex)){
string symbolText=Loc.Localization.GetText(listBoxLeft[insertionIndex]);if (insertionIndex==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Length) || 
insertionIndex==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Size)){ inseartingItem=this.AddIntoTextBox(ref leftStringBuilder,insertionIndex + "<>Length",listBoxType);}else{inseartingItem=this.AddIntoTextBox(ref leftStringBuilder,insertionIndex.ToString(),listBoxType);}if (inseartingItem) { listBoxRight.Add(symbolText);}}else{if (insertionIndex==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Symbol)){
SymbolDialog symbolDialog=new SymbolDialog(listBoxRight) { Owner=this };
bool? result=symbolDialog.ShowDialog();if (result==false){if (symbolDialog.GetText() != string.Empty){this.AddIntoTextBox(ref leftStringBuilder,insertionIndex.ToString() + "<>" + symbolDialog.GetText(),listBoxType);}}}else{
string textToLocalize=string.Empty;if (insertionIndex==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Text)){textToLocalize="cs_floor_panel_marking_textbox3";}else if(insertionIndex == Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.UDA)){textToLocalize="cs_floor_panel_marking_textbox4";}else{textToLocalize="cs_floor_panel_marking_textbox5";}
UserDefinedDialog inputTextDialog=new UserDefinedDialog(listBoxRight,Loc.Localization.GetText(textToLocalize)) { Owner=this };
bool? result=inputTextDialog.ShowDialog();if (result==false){if (inputTextDialog.GetText()!=string.Empty){this.AddIntoTextBox(ref leftStringBuilder,insertionIndex.ToString() + "<>" + inputTextDialog.GetText(),listBoxType);}}}}}private bool AddIntoTextBox(ref string output,string str,int listBoxType){bool didSomethingAdded=false;
//maximum of 79 characters in row allowed
if (output.Length+this.separator[0].Length+str.Length<=79){if (output!=string.Empty){output=output + this.separator[0] + str;}else{output=str;}didSomethingAdded=true;}else{ System.Windows.MessageBox.Show(Loc.Localization.GetText("cs_general_message_1"));}return didSomethingAdded;}private void ApplyClicked(object sender,EventArgs e){this.Apply();}//mark1
private void BtMark3Add_Click(object sender,RoutedEventArgs e){
if (DataModel.LbMark3LeftInd >=0){string attributesAll=DataModel.Mark1Items;this.AddOrRemovePropertyAttribute(DataModel.LbMark3RightB,DataModel.LbMark3Left,ref attributesAll, DataModel.LbMark3LeftInd,1);DataModel.Mark1Items=attributesAll;}}
private void BtMark3Down_Click(object sender,RoutedEventArgs e){
int mark3RightBi=DataModel.LbMark3RightBInd;if (mark3RightBi>=0 && DataModel.LbMark3RightB.Count!=mark3RightBi + 1){
string attributesAll=DataModel.Mark1Items;this.CutBorders(ref attributesAll,mark3RightBi,1);DataModel.Mark1Items=attributesAll;

string itemToChange=DataModel.LbMark3RightB[mark3RightBi];DataModel.LbMark3RightB[mark3RightBi]=DataModel.LbMark3RightB[mark3RightBi + 1];DataModel.LbMark3RightB[mark3RightBi + 1]=itemToChange;}}private void BtMark3Remove_Click(object sender,RoutedEventArgs e){
if (DataModel.LbMark3RightBInd >=0){string attributesAll=DataModel.Mark1Items;this.RemoveAttrColumn(ref attributesAll,DataModel.LbMark3RightBInd,1);DataModel.Mark1Items=attributesAll;DataModel.LbMark3RightB.RemoveAt(DataModel.LbMark3RightBInd);}}private void BtMark3Up_Click(object sender,RoutedEventArgs e){
int mark3RightBi=DataModel.LbMark3RightBInd;if (mark3RightBi>0){
string attributesAll=DataModel.Mark1Items;this.CutBorders(ref attributesAll,mark3RightBi,-1);DataModel.Mark1Items=attributesAll;

string itemToChange=DataModel.LbMark3RightB[mark3RightBi];DataModel.LbMark3RightB[mark3RightBi]=DataModel.LbMark3RightB[mark3RightBi - 1];DataModel.LbMark3RightB[mark3RightBi - 1]=itemToChange;}}


//mark2

private void BtMark4Add_Click(object sender,RoutedEventArgs e){
if (DataModel.LbMark4LeftInd >=0){string attributesAll=DataModel.Mark2Items;this.AddOrRemovePropertyAttribute(DataModel.LbMark4RightB,DataModel.LbMark4Left,ref attributesAll, DataModel.LbMark4LeftInd,1);DataModel.Mark2Items=attributesAll;}}
private void BtMark4Down_Click(object sender,RoutedEventArgs e){
int mark4RightBi=DataModel.LbMark4RightBInd;if (mark4RightBi>=0 && DataModel.LbMark4RightB.Count!=mark4RightBi + 1){string attributesAll=DataModel.Mark2Items;this.CutBorders(ref attributesAll,mark4RightBi,1);DataModel.Mark2Items=attributesAll;

string itemToChange=DataModel.LbMark4RightB[mark4RightBi];DataModel.LbMark4RightB[mark4RightBi]=DataModel.LbMark4RightB[mark4RightBi + 1];DataModel.LbMark4RightB[mark4RightBi + 1]=itemToChange;}}private void BtMark4Remove_Click(object sender,RoutedEventArgs e){
if (DataModel.LbMark4RightBInd >=0){
string attributesAll=DataModel.Mark2Items;this.RemoveAttrColumn(ref attributesAll,DataModel.LbMark4RightBInd,1);DataModel.Mark2Items=attributesAll;DataModel.LbMark4RightB.RemoveAt(DataModel.LbMark4RightBInd);}}private void BtMark4Up_Click(object sender,RoutedEventArgs e){
int mark4RightBi=DataModel.LbMark4RightBInd;if (mark4RightBi>0){
string attributesAll=DataModel.Mark2Items;this.CutBorders(ref attributesAll,mark4RightBi,-1);DataModel.Mark2Items=attributesAll;

string itemToChange=DataModel.LbMark4RightB[mark4RightBi];DataModel.LbMark4RightB[mark4RightBi]=DataModel.LbMark4RightB[mark4RightBi - 1];DataModel.LbMark4RightB[mark4RightBi - 1]=itemToChange;}}private void CloseClicked(object sender,EventArgs e){this.Close();}private void Cb_Loaded(object sender,RoutedEventArgs e){this.LoadSymbolTypes(sender as ComboBox);}private void Cb_Loaded_1(object sender,RoutedEventArgs e){this.LoadTextPositions(sender as ComboBox);}private void Cb_Loaded_2(object sender,RoutedEventArgs e){this.LoadFonts(sender as ComboBox);}private void Cb_Loaded_3(object sender,RoutedEventArgs e){this.LoadColors(sender as ComboBox);}private void Cb_Loaded_symbol_type(object sender,RoutedEventArgs e){this.LoadSymbolTypes(sender as ComboBox);}private void Cb_Loaded_symbol_type_1(object sender,RoutedEventArgs e){this.LoadTextPositions(sender as ComboBox);}private void Cb_Loaded_symbol_type_2(object sender,RoutedEventArgs e){this.LoadFonts(sender as ComboBox);}private void Cb_Loaded_symbol_type_3(object sender,RoutedEventArgs e){this.LoadColors(sender as ComboBox);}
private void CbFormat_Loaded(object sender,RoutedEventArgs e){this.LoadSymbolTypes(sender as ComboBox);}private void CbPrecision_Loaded(object sender,RoutedEventArgs e){this.LoadTextPositions(sender as ComboBox);}private void CbTextProp_Loaded(object sender,RoutedEventArgs e){this.LoadFonts(sender as ComboBox);}private void CbUnits_Loaded(object sender,RoutedEventArgs e){this.LoadColors(sender as ComboBox);}private void CbTextMarkAttr_Loaded(object sender,RoutedEventArgs e){this.LoadFonts(sender as ComboBox);}
private void CbMark3CreateMark_Loaded(object sender,RoutedEventArgs e){
ComboBox comboCreateMark=sender as ComboBox;List<string> availableUnits=new List<string>{pelnovel.Loc.Localization.GetText("cs_general_text25" ), pelnovel.Loc.Localization.GetText("cs_general_text26")};
comboCreateMark.ItemsSource=availableUnits;

if (comboCreateMark.Items.Count>0 && comboCreateMark.SelectedIndex<0){comboCreateMark.SelectedIndex=0;}}private void CbMark3RebarPos_Loaded(object sender,RoutedEventArgs e){
ComboBox comboPartPosition=sender as ComboBox;List<string> availableFormat=new List<string>{Loc.Localization.GetText("cs_general_text26")};

availableFormat.Add(Loc.Localization.GetText("cs_general_text29"));availableFormat.Add(Loc.Localization.GetText("cs_general_text28"));

comboPartPosition.ItemsSource=availableFormat;

if (comboPartPosition.Items.Count>0 && comboPartPosition.SelectedIndex<0){comboPartPosition.SelectedIndex=0;}}private List<string> CreateSymbolsList(){
List<string> symbolTypeList=new List<string>();string smbmarkis=Loc.Localization.GetText("cs_general_text40" );symbolTypeList.Add(smbmarkis);
string smbrebar=Loc.Localization.GetText("cs_general_text41" );symbolTypeList.Add(smbrebar);
string smblamba=Loc.Localization.GetText("cs_general_text37");symbolTypeList.Add(smblamba);

symbolTypeList.Add(Loc.Localization.GetText("cs_general_text42" ));symbolTypeList.Add(Loc.Localization.GetText("cs_general_text43" ));symbolTypeList.Add(Loc.Localization.GetText("cs_general_text44" ));symbolTypeList.Add(Loc.Localization.GetText("cs_general_text38" ));
symbolTypeList.Add(Loc.Localization.GetText("cs_general_text45" ));

return symbolTypeList;}private List<string> CreateTextPositionValues(){
List<string> positionValues=new List<string>();positionValues.Add("cs_general_text55");
positionValues.Add("cs_general_text56");
positionValues.Add("cs_general_text57");

positionValues.Add("cs_general_text58");positionValues.Add("cs_general_text59");positionValues.Add("cs_general_text60");positionValues.Add("cs_general_text61");positionValues.Add("cs_general_text62");positionValues.Add("cs_general_text63");
positionValues.Add("cs_general_text64");

return positionValues.ConvertAll(Loc.Localization.GetText);}private List<string> CreateTextPosition(){
List<string> symbolTypeList=new List<string>();string txtplan=Loc.Localization.GetText("cs_general_text46"); symbolTypeList.Add(txtplan);
string txtabove=Loc.Localization.GetText("cs_general_text51"); symbolTypeList.Add(txtabove);
string txtbelow=Loc.Localization.GetText("cs_general_text52"); symbolTypeList.Add(txtbelow);

symbolTypeList.Add(Loc.Localization.GetText("cs_general_text53" ));symbolTypeList.Add(Loc.Localization.GetText("cs_general_text54" ));
symbolTypeList.Add(Loc.Localization.GetText("cs_general_text47" ));

return symbolTypeList;}private void AddIntoUDARecognition(int recognition,bool check){Visibility desiredSetup=check ? Visibility.Visible : Visibility.Hidden;}private void CutBorders(ref string v2,int index1,int methodtodo){
	string[] attributesSplit=v2.Split(this.separator,StringSplitOptions.RemoveEmptyEntries);string itemToMove=attributesSplit[index1];attributesSplit[index1]=attributesSplit[index1 + methodtodo];attributesSplit[index1 + methodtodo]=itemToMove;v2=string.Join(this.separator[0],attributesSplit);}
private void LoadSymbolTypes(System.Windows.Controls.ComboBox comboSymbol){List<string> symbolTypes=CreateSymbolsList();
ItemCollection comboBoxItems=comboSymbol.Items;comboBoxItems.Clear();

foreach (string txtpos in symbolTypes){comboSymbol.Items.Add(txtpos);}if (comboSymbol.Items.Count>0){comboSymbol.SelectedIndex=0;}else{comboSymbol.Text=string.Empty;}}
private void LoadFonts(System.Windows.Controls.ComboBox comboFonts){
ItemCollection comboBoxItems=comboFonts.Items;comboBoxItems.Clear();


foreach (string udafile in this.udaFiles){comboFonts.Items.Add(udafile);}if (comboFonts.Items.Count>0 && comboFonts.SelectedIndex<0){comboFonts.SelectedIndex=0;}}
private void LoadColors(System.Windows.Controls.ComboBox comboColor){
List<string> fontColors=CreateTextPosition();

comboColor.ItemsSource=fontColors;

comboColor.SelectedIndex=0;}
private void LoadLeft(object sender,RoutedEventArgs e){
if (DataModel.LbMark3Left!=null && DataModel.LbMark3Left.Count>0){DataModel.LbMark3Left.Clear();}

foreach (Drawings.DrawingPartMark.AttributePartTypes partType in Enum.GetValues(typeof(Drawings.DrawingPartMark.AttributePartTypes))){DataModel.LbMark3Left.Add(Loc.Localization.GetText(Drawings.GetPartTranslationValue(partType)));}}
///<summary>
/// Load Reference Left.
///</summary>
/// <param name="sender">The sender.</param>
/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
private void LoadReferenceLeft(object sender,RoutedEventArgs e){
if (DataModel.LbMark4Left!=null && DataModel.LbMark4Left.Count>0){DataModel.LbMark4Left.Clear();}

foreach (Drawings.DrawingPartMark.AttributePartTypes partType in Enum.GetValues(typeof(Drawings.DrawingPartMark.AttributePartTypes))){DataModel.LbMark4Left.Add(Loc.Localization.GetText(Drawings.GetPartTranslationValue(partType)));}}
///<summary>
/// Load Reference Right.
///</summary>
/// <param name="sender">The sender.</param>
/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
private void LoadReferenceRight(object sender,RoutedEventArgs e){
List<string> maklove=this.LoadDataFromTextBoxToListBoxRight(DataModel.Mark2Items,DataModel.LbMark4Left);
if (maklove.Count>0){DataModel.LbMark4RightB.Clear();
maklove.ForEach(AddItemMark4Right);}
}
///<summary>
/// Load Right.
///</summary>
/// <param name="sender">The sender.</param>
/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
private void LoadRight(object sender,RoutedEventArgs e){
List<string> maklove=this.LoadDataFromTextBoxToListBoxRight(DataModel.Mark1Items,DataModel.LbMark3Left);
if (maklove.Count>0){DataModel.LbMark3RightB.Clear();
maklove.ForEach(AddItemMark3Right);}}private void LoadTextPositions(System.Windows.Controls.ComboBox comboTxtPosition){
List<string> txtPositionList=CreateTextPositionValues();

comboTxtPosition.ItemsSource=txtPositionList;

if (txtPositionList.Count>0 && comboTxtPosition.SelectedIndex<0){comboTxtPosition.SelectedIndex=0;}}
private void GetClicked(object sender,EventArgs e){this.Get();}
private void ModifyClicked(object sender,EventArgs e){this.Modify();}private void OkClicked(object sender,EventArgs e){
this.Apply();this.Close();}private void OnOffClicked(object sender,EventArgs e){this.ToggleSelection();}private void RemoveAttrColumn(ref string v2,int index1,int methodtodo){
	// Split the attribute names along the guiding separator. 
string[] attributesSplit=v2.Split(this.separator,StringSplitOptions.RemoveEmptyEntries);string leftText=string.Empty;for (int i = 0; i < attributesSplit.Length; i++){if (i==index1){string[] readAttribut=attributesSplit[index1].Split(new char[]{'.'});int drawingPartTypeValue=0;if (int.TryParse(readAttribut[0],out drawingPartTypeValue)){if (drawingPartTypeValue==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Length) ||drawingPartTypeValue==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Size)){this.AddIntoUDARecognition(methodtodo,false);}}}else{if (leftText!=string.Empty){leftText=leftText + this.separator[0] + attributesSplit[i];}else{leftText=attributesSplit[i];}}}v2=leftText;}}}
