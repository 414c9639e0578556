/*
 * Drives a plugin dialog window in which the user builds two mark definitions, each kept as a
 * separator-joined string in the view model (Mark1Items, Mark2Items) and mirrored in a right-hand
 * list box. The left list boxes are filled from the drawing part-type enum. The add, remove, up
 * and down handlers edit the string and the right list together, so the k-th string entry and the
 * k-th list row stay matched. A stored entry is either a part code or code<>text, and
 * LoadDataFromTextBoxToListBoxRight turns a saved string back into list rows. Combo boxes are
 * filled by shared loaders when they load, and the separator read in the constructor must be set
 * before any string edit runs.
 */
using System;using System.Collections.Generic;using System.Collections.ObjectModel;using System.ComponentModel;using System.Diagnostics;using System.Windows;using System.Windows.Controls;using Tekla.Structures.Dialog.UIControls;using System.IO;using System.Linq;using System.Windows.Input;using System.Windows.Media.Imaging;using pelnovel;using Tekla.Structures.Dialog;using System.Windows.Navigation;
namespace FennoDor{
public partial class FennoDor: PluginWindowBase{public FennoDorViewModel DataModel;
/// <summary>
/// Used as the ForEach callback in LoadRight; the next line serves LoadReferenceRight in the same
/// way.
/// </summary>
private void AddItemMark3Right(string mark) => DataModel.LbMark3RightB.Add(mark);
private void AddItemMark4Right(string mark) => DataModel.LbMark4RightB.Add(mark);

public static string mark1Items=string.Empty;

/// <summary>
/// Localization is set first, ahead of InitializeComponent and every GetText call in the handlers.
/// The .uda files found in the standard property directories are collected once here and reused by
/// every text attribute combo box.
/// </summary>
public List<string> envDirectories=new List<string>();private List<string> udaFiles; public string[] separator;public FennoDor(FennoDorViewModel dataModel){Loc.Localization =new CSLocalization("pelnovel");InitializeComponent();DataModel=dataModel;new UIHelp(this,"fennodor");new UIPosition(this);
DataModel.ProtectedString=Constants.GetProtectedVersion();
this.envDirectories=EnvironmentFiles.GetStandardPropertyFileDirectories();
this.udaFiles=EnvironmentFiles.GetMultiDirectoryFileList(this.envDirectories,"*.uda");
// The view model initialises its separator before it is copied. Every split in this class uses the
// whole array, while joins use only its first element.
this.DataModel.InitializeSeparator();this.separator=this.DataModel.Separator;

// The raw Mark1Items and Mark2Items controls are hidden; the marks are edited through the list
// boxes.
Mark1Items.Visibility=Visibility.Hidden;

Mark2Items.Visibility=Visibility.Hidden;}
/// <summary>
/// Splits the given text by the separator defined in the DataModel and returns the entries to show in the right list box. Entries with their own text return that text, the others the matching entry of the left list box.
/// </summary>
public List<string> LoadDataFromTextBoxToListBoxRight(string attributes, ObservableCollection<string> leftListBox){
// Codes of the part types whose entries carry their own text (template, text, UDA, symbol). For
// these, the stored text after <> is shown instead of the left list label.
List<int> drawingPartCodeValue=new List<int>{Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Template), Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Text),Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.UDA),Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Symbol)};

// Entries are split on the separator array with empty pieces dropped, then each entry is split on
// <>. An entry whose leading piece is not an integer adds no row. A code beyond the end of
// leftListBox throws, so the left list must be filled before this runs.
string[] attributesSplit=attributes.Split(this.separator,StringSplitOptions.RemoveEmptyEntries);string[] spliter=new string[]{"<>"};List<string> rightEntries=new List<string>();if (attributesSplit.Length!=0){for (int i = 0; i < attributesSplit.Length; i++){string[] loadData=attributesSplit[i].Split(spliter,StringSplitOptions.RemoveEmptyEntries);int index=-1;if (loadData.Length!=0){
// Worked cases: "7" shows leftListBox[7]; "12<>Hello" with 12 in the code list shows Hello;
// "5<>Length" with 5 not in the list shows leftListBox[5]; a three-piece entry falls back to the
// left label. AddPropertyAttribute, which starts here, appends one chosen left item to markItems
// through AddIntoTextBox.
if (loadData.Length>1){if (int.TryParse(loadData[0],out index)){if (loadData.Length==2 && drawingPartCodeValue.Contains(index)){rightEntries.Add(loadData[1]);}else{rightEntries.Add(leftListBox[index]);}}}else{if (int.TryParse(attributesSplit[i],out index)){rightEntries.Add(leftListBox[index]);}}}}}return rightEntries;}private void AddPropertyAttribute(ObservableCollection<string> listBoxRight,ObservableCollection<string> listBoxLeft,ref string markItems, int insertionIndex,int listBoxType){
// The left list position is used directly as the part code. Plain part types are added at once,
// and their localized label goes to the right list only when AddIntoTextBox accepted the entry,
// which keeps the string and the list aligned. Part types in the code list open a dialog for their
// text instead.
bool itemAdded=false;List<int> drawingPartCodeValue=new List<int>{Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Template), Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Text),Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.UDA),Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Symbol)};

if (!drawingPartCodeValue.Contains(insertionIndex)){
// Length and Size are stored as code<>Length. Those codes are not in the code list, so reloading
// maps them back to the plain left label.
string entryText=Loc.Localization.GetText(listBoxLeft[insertionIndex]);if (insertionIndex==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Length) || 
insertionIndex==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Size)){ itemAdded=this.AddIntoTextBox(ref markItems,insertionIndex + "<>Length",listBoxType);}else{itemAdded=this.AddIntoTextBox(ref markItems,insertionIndex.ToString(),listBoxType);}if (itemAdded) { listBoxRight.Add(entryText);}}else{if (insertionIndex==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Symbol)){
// The right list is handed to the dialog; this method adds no row to it in this branch.
SymbolDialog symbolDialog=new SymbolDialog(listBoxRight) { Owner=this };
// The entry code<>text is appended only when ShowDialog returns false and the dialog text is
// non-empty.
bool? result=symbolDialog.ShowDialog();if (result==false){if (symbolDialog.GetText() != string.Empty){this.AddIntoTextBox(ref markItems,insertionIndex.ToString() + "<>" + symbolDialog.GetText(),listBoxType);}}}else{
// Picks the prompt key for the input dialog: one for text, one for UDA, and otherwise the one for
// template, the only code left in this branch.
string textToLocalize=string.Empty;if (insertionIndex==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Text)){textToLocalize="cs_floor_panel_marking_textbox3";}else if(insertionIndex == Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.UDA)){textToLocalize="cs_floor_panel_marking_textbox4";}else{textToLocalize="cs_floor_panel_marking_textbox5";}
UserDefinedDialog inputTextDialog=new UserDefinedDialog(listBoxRight,Loc.Localization.GetText(textToLocalize)) { Owner=this };
// AddIntoTextBox appends the entry after separator[0], or sets it alone when markItems is empty,
// and reports whether it did. The length check counts one separator even for the first entry: with
// a one-character separator, an empty string and a 9-character entry, the sum is 10. When the
// limit would be exceeded, markItems is left unchanged and a localized message box is shown.
bool? result=inputTextDialog.ShowDialog();if (result==false){if (inputTextDialog.GetText()!=string.Empty){this.AddIntoTextBox(ref markItems,insertionIndex.ToString() + "<>" + inputTextDialog.GetText(),listBoxType);}}}}}private bool AddIntoTextBox(ref string markItems,string entry,int listBoxType){bool didSomethingAdded=false;
//maximum of 79 characters in row allowed
if (markItems.Length+this.separator[0].Length+entry.Length<=Constants.MaxAttributeLength){if (markItems!=string.Empty){markItems=markItems + this.separator[0] + entry;}else{markItems=entry;}didSomethingAdded=true;}else{ System.Windows.MessageBox.Show(Loc.Localization.GetText("cs_general_message_1"));}return didSomethingAdded;}private void ApplyClicked(object sender,EventArgs e){this.Apply();}//mark1
/// <summary>
/// Does nothing when no left row is selected (index -1). The property is copied to a local because
/// a property cannot be passed by ref, and the result is written back afterwards.
/// </summary>
private void BtMark3Add_Click(object sender,RoutedEventArgs e){
if (DataModel.LbMark3LeftInd >=0){string attributesAll=DataModel.Mark1Items;this.AddPropertyAttribute(DataModel.LbMark3RightB,DataModel.LbMark3Left,ref attributesAll, DataModel.LbMark3LeftInd,1);DataModel.Mark1Items=attributesAll;}}
private void BtMark3Down_Click(object sender,RoutedEventArgs e){
// The count check rules out the last row, where index + 1 would fall outside both the string
// entries and the list rows.
int mark3RightBi=DataModel.LbMark3RightBInd;if (mark3RightBi>=0 && DataModel.LbMark3RightB.Count!=mark3RightBi + 1){
// The string entries are swapped with the same indices as the list rows below, so both keep the
// same order.
string attributesAll=DataModel.Mark1Items;this.MoveAttrColumn(ref attributesAll,mark3RightBi,1);DataModel.Mark1Items=attributesAll;

string itemToChange=DataModel.LbMark3RightB[mark3RightBi];DataModel.LbMark3RightB[mark3RightBi]=DataModel.LbMark3RightB[mark3RightBi + 1];DataModel.LbMark3RightB[mark3RightBi + 1]=itemToChange;}}private void BtMark3Remove_Click(object sender,RoutedEventArgs e){
// Drops the same index from the string and from the list; both calls read the selected index
// before the list changes.
if (DataModel.LbMark3RightBInd >=0){string attributesAll=DataModel.Mark1Items;this.RemoveAttrColumn(ref attributesAll,DataModel.LbMark3RightBInd,1);DataModel.Mark1Items=attributesAll;DataModel.LbMark3RightB.RemoveAt(DataModel.LbMark3RightBInd);}}private void BtMark3Up_Click(object sender,RoutedEventArgs e){
// Requires an index above zero, so the top row and an empty selection do nothing.
int mark3RightBi=DataModel.LbMark3RightBInd;if (mark3RightBi>0){
string attributesAll=DataModel.Mark1Items;this.MoveAttrColumn(ref attributesAll,mark3RightBi,-1);DataModel.Mark1Items=attributesAll;

string itemToChange=DataModel.LbMark3RightB[mark3RightBi];DataModel.LbMark3RightB[mark3RightBi]=DataModel.LbMark3RightB[mark3RightBi - 1];DataModel.LbMark3RightB[mark3RightBi - 1]=itemToChange;}}


//mark2

private void BtMark4Add_Click(object sender,RoutedEventArgs e){
// The second mark mirrors the first: the same helpers, working on Mark2Items and the LbMark4
// lists.
if (DataModel.LbMark4LeftInd >=0){string attributesAll=DataModel.Mark2Items;this.AddPropertyAttribute(DataModel.LbMark4RightB,DataModel.LbMark4Left,ref attributesAll, DataModel.LbMark4LeftInd,1);DataModel.Mark2Items=attributesAll;}}
private void BtMark4Down_Click(object sender,RoutedEventArgs e){
// Same bound check and paired swap as BtMark3Down_Click.
int mark4RightBi=DataModel.LbMark4RightBInd;if (mark4RightBi>=0 && DataModel.LbMark4RightB.Count!=mark4RightBi + 1){string attributesAll=DataModel.Mark2Items;this.MoveAttrColumn(ref attributesAll,mark4RightBi,1);DataModel.Mark2Items=attributesAll;

string itemToChange=DataModel.LbMark4RightB[mark4RightBi];DataModel.LbMark4RightB[mark4RightBi]=DataModel.LbMark4RightB[mark4RightBi + 1];DataModel.LbMark4RightB[mark4RightBi + 1]=itemToChange;}}private void BtMark4Remove_Click(object sender,RoutedEventArgs e){
// Same removal as BtMark3Remove_Click, on the second mark.
if (DataModel.LbMark4RightBInd >=0){
string attributesAll=DataModel.Mark2Items;this.RemoveAttrColumn(ref attributesAll,DataModel.LbMark4RightBInd,1);DataModel.Mark2Items=attributesAll;DataModel.LbMark4RightB.RemoveAt(DataModel.LbMark4RightBInd);}}private void BtMark4Up_Click(object sender,RoutedEventArgs e){
// Same as BtMark3Up_Click, on the second mark.
int mark4RightBi=DataModel.LbMark4RightBInd;if (mark4RightBi>0){
string attributesAll=DataModel.Mark2Items;this.MoveAttrColumn(ref attributesAll,mark4RightBi,-1);DataModel.Mark2Items=attributesAll;

// The Loaded handlers after Close only choose which loader fills the sending combo box; several
// differently named handlers share each loader.
string itemToChange=DataModel.LbMark4RightB[mark4RightBi];DataModel.LbMark4RightB[mark4RightBi]=DataModel.LbMark4RightB[mark4RightBi - 1];DataModel.LbMark4RightB[mark4RightBi - 1]=itemToChange;}}private void CloseClicked(object sender,EventArgs e){this.Close();}private void Cb_Loaded(object sender,RoutedEventArgs e){this.LoadFormats(sender as ComboBox);}private void Cb_Loaded_1(object sender,RoutedEventArgs e){this.LoadPrecisions(sender as ComboBox);}private void Cb_Loaded_2(object sender,RoutedEventArgs e){this.LoadTextAttributeFiles(sender as ComboBox);}private void Cb_Loaded_3(object sender,RoutedEventArgs e){this.LoadUnits(sender as ComboBox);}private void Cb_Loaded_symbol_type(object sender,RoutedEventArgs e){this.LoadFormats(sender as ComboBox);}private void Cb_Loaded_symbol_type_1(object sender,RoutedEventArgs e){this.LoadPrecisions(sender as ComboBox);}private void Cb_Loaded_symbol_type_2(object sender,RoutedEventArgs e){this.LoadTextAttributeFiles(sender as ComboBox);}private void Cb_Loaded_symbol_type_3(object sender,RoutedEventArgs e){this.LoadUnits(sender as ComboBox);}
private void CbFormat_Loaded(object sender,RoutedEventArgs e){this.LoadFormats(sender as ComboBox);}private void CbPrecision_Loaded(object sender,RoutedEventArgs e){this.LoadPrecisions(sender as ComboBox);}private void CbTextProp_Loaded(object sender,RoutedEventArgs e){this.LoadTextAttributeFiles(sender as ComboBox);}private void CbUnits_Loaded(object sender,RoutedEventArgs e){this.LoadUnits(sender as ComboBox);}private void CbTextMarkAttr_Loaded(object sender,RoutedEventArgs e){this.LoadTextAttributeFiles(sender as ComboBox);}
/// <summary>
/// Fills a two-item choice list and selects the first item only when the combo box has no
/// selection.
/// </summary>
private void CbMark3CreateMark_Loaded(object sender,RoutedEventArgs e){
ComboBox comboCreateMark=sender as ComboBox;List<string> yesNo=new List<string>{pelnovel.Loc.Localization.GetText("cs_general_text25" ), pelnovel.Loc.Localization.GetText("cs_general_text26")};
comboCreateMark.ItemsSource=yesNo;

if (comboCreateMark.Items.Count>0 && comboCreateMark.SelectedIndex<0){comboCreateMark.SelectedIndex=0;}}private void CbMark3RebarPos_Loaded(object sender,RoutedEventArgs e){
// Three localized position options, the first reusing the key that is also the second choice of
// the create-mark list.
ComboBox comboPartPosition=sender as ComboBox;List<string> positionOptions=new List<string>{Loc.Localization.GetText("cs_general_text26")};

positionOptions.Add(Loc.Localization.GetText("cs_general_text29"));positionOptions.Add(Loc.Localization.GetText("cs_general_text28"));

comboPartPosition.ItemsSource=positionOptions;

// Item order here is the combo box index order, so inserting or reordering keys changes what each
// SelectedIndex stands for.
if (comboPartPosition.Items.Count>0 && comboPartPosition.SelectedIndex<0){comboPartPosition.SelectedIndex=0;}}private List<string> CreateFormatList(){
List<string> formatList=new List<string>();formatList.Add(Loc.Localization.GetText("cs_general_text40" ));
formatList.Add(Loc.Localization.GetText("cs_general_text41" ));
formatList.Add(Loc.Localization.GetText("cs_general_text37"));

formatList.Add(Loc.Localization.GetText("cs_general_text42" ));formatList.Add(Loc.Localization.GetText("cs_general_text43" ));formatList.Add(Loc.Localization.GetText("cs_general_text44" ));formatList.Add(Loc.Localization.GetText("cs_general_text38" ));
formatList.Add(Loc.Localization.GetText("cs_general_text45" ));

return formatList;}private List<string> CreatePrecisionList(){
// Ten precision keys are collected and then localized in one pass by the ConvertAll at the end.
List<string> precisionKeys=new List<string>();precisionKeys.Add("cs_general_text55");
precisionKeys.Add("cs_general_text56");
precisionKeys.Add("cs_general_text57");

precisionKeys.Add("cs_general_text58");precisionKeys.Add("cs_general_text59");precisionKeys.Add("cs_general_text60");precisionKeys.Add("cs_general_text61");precisionKeys.Add("cs_general_text62");precisionKeys.Add("cs_general_text63");
precisionKeys.Add("cs_general_text64");

return precisionKeys.ConvertAll(Loc.Localization.GetText);}private List<string> CreateUnitsList(){
List<string> unitsList=new List<string>();unitsList.Add(Loc.Localization.GetText("cs_general_text46"));
unitsList.Add(Loc.Localization.GetText("cs_general_text51"));
unitsList.Add(Loc.Localization.GetText("cs_general_text52"));

unitsList.Add(Loc.Localization.GetText("cs_general_text53" ));unitsList.Add(Loc.Localization.GetText("cs_general_text54" ));
unitsList.Add(Loc.Localization.GetText("cs_general_text47" ));

// MoveAttrColumn swaps the entry at index with the one at index + step, where step is 1 or -1 from
// the buttons, which check the bounds. For example, a;b;c with index 1 and step -1 gives b;a;c.
// Empty pieces are dropped on split, so doubled separators collapse when the string is rejoined
// with separator[0].
return unitsList;}private void AddIntoUDARecognition(int recognition,bool check){Visibility desiredSetup=check ? Visibility.Visible : Visibility.Hidden;}private void MoveAttrColumn(ref string markItems,int index,int step){
	string[] attributesSplit=markItems.Split(this.separator,StringSplitOptions.RemoveEmptyEntries);string itemToMove=attributesSplit[index];attributesSplit[index]=attributesSplit[index + step];attributesSplit[index + step]=itemToMove;markItems=string.Join(this.separator[0],attributesSplit);}
/// <summary>
/// Fills Items directly rather than through ItemsSource and resets the selection to the first
/// format.
/// </summary>
private void LoadFormats(System.Windows.Controls.ComboBox comboFormat){List<string> formats=CreateFormatList();
comboFormat.Items.Clear();

foreach (string format in formats){comboFormat.Items.Add(format);}if (comboFormat.Items.Count>0){comboFormat.SelectedIndex=0;}else{comboFormat.Text=string.Empty;}}
/// <summary>
/// Lists the .uda files gathered in the constructor; with no files, nothing is selected.
/// </summary>
private void LoadTextAttributeFiles(System.Windows.Controls.ComboBox comboTextAttr){
comboTextAttr.Items.Clear();


foreach (string udafile in this.udaFiles){comboTextAttr.Items.Add(udafile);}if (comboTextAttr.Items.Count>0 && comboTextAttr.SelectedIndex<0){comboTextAttr.SelectedIndex=0;}}
/// <summary>
/// Unlike the precision loader, this always selects the first unit and replaces any earlier
/// selection.
/// </summary>
private void LoadUnits(System.Windows.Controls.ComboBox comboUnits){

comboUnits.ItemsSource=CreateUnitsList();

comboUnits.SelectedIndex=0;}
/// <summary>
/// Adds one localized label per part-type enum value, in enum order. The add and reload code treat
/// a row position as the part code, so the label at position n must belong to the part type whose
/// code is n.
/// </summary>
private void LoadLeft(object sender,RoutedEventArgs e){
// Clearing first keeps a repeated Loaded event from duplicating rows.
if (DataModel.LbMark3Left!=null && DataModel.LbMark3Left.Count>0){DataModel.LbMark3Left.Clear();}

foreach (Drawings.DrawingPartMark.AttributePartTypes partType in Enum.GetValues(typeof(Drawings.DrawingPartMark.AttributePartTypes))){DataModel.LbMark3Left.Add(Loc.Localization.GetText(Drawings.GetPartTranslationValue(partType)));}}
///<summary>
/// Load Reference Left.
///</summary>
/// <param name="sender">The sender.</param>
/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
private void LoadReferenceLeft(object sender,RoutedEventArgs e){
// Same as LoadLeft, for the second mark.
if (DataModel.LbMark4Left!=null && DataModel.LbMark4Left.Count>0){DataModel.LbMark4Left.Clear();}

foreach (Drawings.DrawingPartMark.AttributePartTypes partType in Enum.GetValues(typeof(Drawings.DrawingPartMark.AttributePartTypes))){DataModel.LbMark4Left.Add(Loc.Localization.GetText(Drawings.GetPartTranslationValue(partType)));}}
///<summary>
/// Load Reference Right.
///</summary>
/// <param name="sender">The sender.</param>
/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
private void LoadReferenceRight(object sender,RoutedEventArgs e){
// Reads the stored second-mark string against the second left list, which LoadReferenceLeft must
// already have filled.
List<string> rightEntries=this.LoadDataFromTextBoxToListBoxRight(DataModel.Mark2Items,DataModel.LbMark4Left);
// When the string gives no rows, the existing right list is kept rather than cleared.
if (rightEntries.Count>0){DataModel.LbMark4RightB.Clear();
rightEntries.ForEach(AddItemMark4Right);}
}
///<summary>
/// Load Right.
///</summary>
/// <param name="sender">The sender.</param>
/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
private void LoadRight(object sender,RoutedEventArgs e){
// Same as LoadReferenceRight, for the first mark and its left list.
List<string> rightEntries=this.LoadDataFromTextBoxToListBoxRight(DataModel.Mark1Items,DataModel.LbMark3Left);
if (rightEntries.Count>0){DataModel.LbMark3RightB.Clear();
rightEntries.ForEach(AddItemMark3Right);}}private void LoadPrecisions(System.Windows.Controls.ComboBox comboPrecision){
// Selects the first precision only when the combo box has no selection yet.
List<string> precisions=CreatePrecisionList();

comboPrecision.ItemsSource=precisions;

if (precisions.Count>0 && comboPrecision.SelectedIndex<0){comboPrecision.SelectedIndex=0;}}
private void GetClicked(object sender,EventArgs e){this.Get();}
/// <summary>
/// OK runs the same Apply as the Apply button and then closes the window.
/// </summary>
private void ModifyClicked(object sender,EventArgs e){this.Modify();}private void OkClicked(object sender,EventArgs e){
// RemoveAttrColumn rebuilds markItems from every entry except the one at index, joined with
// separator[0]. For example, a;b;c with index 1 gives a;c, and an index past the end keeps all
// entries. If the dropped entry's number before its first dot equals the Length or Size code,
// AddIntoUDARecognition is called with false.
this.Apply();this.Close();}private void OnOffClicked(object sender,EventArgs e){this.ToggleSelection();}private void RemoveAttrColumn(ref string markItems,int index,int recognition){
	// Split the attribute names along the guiding separator. 
string[] attributesSplit=markItems.Split(this.separator,StringSplitOptions.RemoveEmptyEntries);string leftText=string.Empty;for (int i = 0; i < attributesSplit.Length; i++){if (i==index){string[] fields=attributesSplit[index].Split(new char[]{'.'});int drawingPartTypeValue=0;if (int.TryParse(fields[0],out drawingPartTypeValue)){if (drawingPartTypeValue==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Length) ||drawingPartTypeValue==Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Size)){this.AddIntoUDARecognition(recognition,false);}}}else{if (leftText!=string.Empty){leftText=leftText + this.separator[0] + attributesSplit[i];}else{leftText=attributesSplit[i];}}}markItems=leftText;}}}
