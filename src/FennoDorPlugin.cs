/*
 * A Tekla drawing plugin that has the user pick one drawing object and then three points in a
 * single view, and then passes these picks to LevelMarkDrawer. DefineInput builds the input list
 * with the picked object first and the three points after it, each wrapped with the view it was
 * picked in. Run first asks Security for permission and fills any unset dialog values with
 * defaults. It acts only when it gets exactly four inputs and the first one resolves to a drawing
 * part. The drawing call runs between the Begin and End calls of a SetPlane built on that part's
 * view display coordinate system.
 */
using pelnovel;
using System;
using System.Collections.Generic;
using Tekla.Structures.Drawing;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;

namespace FennoDor
{
	/// <summary>
	/// Plugin gives the name under which Tekla registers this plugin, and PluginUserInterface names
	/// the dialog whose attributes arrive as PluginData.
	/// </summary>
	[Plugin("FennoDor")]
	[PluginUserInterface("FennoDor.FennoDor")]
	public class FennoDorPlugin : DrawingPluginBase
	{
		#region Fields

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private pelnovel.CSLocalization m_CSLocalization;

		/// <summary>
		/// Holds the dialog values given to the constructor; GetValuesFromDialog overwrites the
		/// unset entries with defaults before Run draws anything.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PluginData m_Data;

		/// <summary>
		/// DefineInput and Run each assign a new handler here, so neither one uses a handler left
		/// over from the other.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private Tekla.Structures.Drawing.DrawingHandler m_DrawingHandler;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private List<InputDefinition> m_InputList;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private Model m_Model;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private View m_View;

		#endregion Fields
		#region Properties

		public pelnovel.CSLocalization CSLocalization
		{
			get
			{
				return m_CSLocalization;
			}

			set
			{
				m_CSLocalization = value;
			}
		}

		public PluginData Data
		{
			get
			{
				return m_Data;
			}

			private set
			{
				m_Data = value;
			}
		}

		public Tekla.Structures.Drawing.DrawingHandler DrawingHandler
		{
			get
			{
				return m_DrawingHandler;
			}

			private set
			{
				m_DrawingHandler = value;
			}
		}

		public List<InputDefinition> InputList
		{
			get
			{
				return m_InputList;
			}

			private set
			{
				m_InputList = value;
			}
		}

		public Model Model
		{
			get
			{
				return m_Model;
			}

			private set
			{
				m_Model = value;
			}
		}

		public View View
		{
			get
			{
				return m_View;
			}

			private set
			{
				m_View = value;
			}
		}

		#endregion Properties
		#region Constructor
		/// <summary>
		/// Creates the model connection that Run uses to turn drawing parts into model parts, and
		/// the localization that supplies every prompt text.
		/// </summary>
		public FennoDorPlugin(PluginData data)
		{
			Model = new Tekla.Structures.Model.Model();
			Data = data;

			CSLocalization = new pelnovel.CSLocalization(cb.auh(87956));
		}

		#endregion Constructor
		#region DefineInput
		/// <summary>
		/// Returns null when Tekla is not connected or no drawing is open. A failed or cancelled
		/// pick is caught and the list built so far is returned. For example, cancelling any point
		/// pick leaves only the object entry, because points are added only after all three are
		/// picked, and Run ignores that list since it requires exactly four entries.
		/// </summary>
		public override List<InputDefinition> DefineInput()
		{
			InputList = null;
			DrawingHandler = new Tekla.Structures.Drawing.DrawingHandler();

			if (!DrawingHandler.GetConnectionStatus())
				return InputList;

			try
			{
				Drawing drawing = DrawingHandler.GetActiveDrawing();
				if (drawing == null)
				{
					Tekla.Structures.Model.Operations.Operation.DisplayPrompt(CSLocalization.GetText(cb.auh(89309)));
					return InputList;
				}
				// The object goes in slot 0, and Run depends on this order when it reads points
				// from slots 1 to 3.
				InputList = new List<DrawingPluginBase.InputDefinition>();
				Tekla.Structures.Drawing.UI.Picker picker = DrawingHandler.GetPicker();
				Tekla.Structures.Drawing.DrawingObject drawingObject;
				Tekla.Structures.Drawing.ViewBase viewBase;
				picker.PickObject(CSLocalization.GetText(cb.auh(89334)), out drawingObject, out viewBase);
				InputList.Add(Tekla.Structures.Drawing.Tools.InputDefinitionFactory.CreateInputDefinition(viewBase, drawingObject));

				List<Point> listWPts;
				// viewBase is replaced by the view of the first point, so every point is tied to
				// that view, which need not be the object's view.
				PickPoints(out viewBase, out listWPts);
				for (int indo = 0; indo < listWPts.Count; ++indo)
				{
					InputList.Add(Tekla.Structures.Drawing.Tools.InputDefinitionFactory.CreateInputDefinition(viewBase, listWPts[indo]));
				}
			}
			catch (Exception ex)
			{
				ex.ToString();
			}

			return InputList;
		}

		#endregion DefineInput
		#region private PickPoints(out )
		/// <summary>
		/// Collects exactly three points and asks again for each one until it is picked in the same
		/// view as the first point. A pick in any other view is dropped without a message. Any
		/// exception from the picker, including a user cancel, is rethrown as
		/// PickerInterruptedException.
		/// </summary>
		private void PickPoints(out Tekla.Structures.Drawing.ViewBase a_ViewBase, out List<Tekla.Structures.Geometry3d.Point> a_WPickedPoints)
		{
			a_WPickedPoints = new List<Point>();
			Tekla.Structures.Drawing.ViewBase viewBaseFirstPickPoint=null;

			Tekla.Structures.Drawing.ViewBase viewBase;
			// Each index 0 to 2 has its own prompt, and the switch has no case past 2, so the loop
			// bound must stay in step with it.
			int indo = 0; for (; indo < 3; ++indo)
			{
				Tekla.Structures.Geometry3d.Point pointWPicked = null;
				bool isNotPicked = true;
				while (isNotPicked)
				{
					try
					{
						string promptstr = string.Empty;
						switch (indo)
						{
							case 0:
								promptstr = cb.auh(89222);
								break;
							case 1:
								promptstr = cb.auh(89232);
								break;
							case 2:
								promptstr = cb.auh(89257);
								break;
							default:
								break;
						}
						Tekla.Structures.Drawing.ViewBase newViewBaseThisPickPoint=null;
						viewBase = null;
						DrawingHandler.GetPicker().PickPoint(CSLocalization.GetText(promptstr), out pointWPicked, out viewBase);
						// For the first point, the else branch also stores the view as the
						// reference that later picks are compared with.
						if ((indo >= 1) || (viewBase.IsEqual((Tekla.Structures.Drawing.ViewBase)null) == true))
						{
							newViewBaseThisPickPoint = viewBase;
						}
						else
						{
							newViewBaseThisPickPoint = viewBase; 
							viewBaseFirstPickPoint = newViewBaseThisPickPoint;
						}
						viewBase = newViewBaseThisPickPoint;

						// A point is kept only when a real view was hit and it equals the first
						// view; for index 0 this compares the view with itself, so any non-null
						// view is accepted.
						if ((viewBase != null) && (viewBase.IsEqual((Tekla.Structures.Drawing.ViewBase)null)!=true) && (viewBase.IsEqual((Tekla.Structures.Drawing.ViewBase)viewBaseFirstPickPoint) == true))
						{
							a_WPickedPoints.Add(pointWPicked);
							isNotPicked = false;
						}
					}
					catch (Exception)
					{
						throw new Tekla.Structures.Drawing.PickerInterruptedException();
					}
				}
			}
			a_ViewBase = viewBaseFirstPickPoint;
		}

		#endregion private PickPoints(out )
		#region Run
		/// <summary>
		/// Returns true without drawing when permission is refused and false when anything throws.
		/// It returns true in every other case, including when there are not four inputs or the
		/// first one is not a part.
		/// </summary>
		public override bool Run(List<InputDefinition> input)
		{
			try
			{
				Security objSecurity;
				objSecurity = Security.GetInstance();
				objSecurity.SecretProgramNameString = cb.auh(89413);
				objSecurity.SecretVersionNumberString = cb.auh(86191);
				if (objSecurity.ObtainPermission(true) == false)
					return true;

				// Defaults are filled in before drawing, so LevelMarkDrawer never gets dialog
				// values that are still unset.
				GetValuesFromDialog();

				DrawingHandler = new Tekla.Structures.Drawing.DrawingHandler();
				Drawing drawing = DrawingHandler.GetActiveDrawing();

				if (input.Count == 4)
				{
					Tekla.Structures.Drawing.DrawingObject drawingObject = Tekla.Structures.Drawing.Tools.InputDefinitionFactory.GetDrawingObject(input[0]);
					Tekla.Structures.Drawing.Part drawingPart = drawingObject as Tekla.Structures.Drawing.Part;
					if (drawingPart != null)
					{
						Tekla.Structures.Model.Part modelPart = Model.SelectModelObject(drawingPart.ModelIdentifier) as Tekla.Structures.Model.Part;
						List<Point> points1 = new List<Point>();
						int indo = 0;
						// Skips slot 0, which holds the picked object, so points1 ends up with the
						// three points in the order they were picked.
						foreach (InputDefinition idef in input)
						{
							if (indo != 0)
								points1.Add(Tekla.Structures.Drawing.Tools.InputDefinitionFactory.GetPoint(idef));
							++indo;
						}

						SetPlane objSPlane;
						objSPlane = new SetPlane(Model);
						// Begin receives the view's display coordinate system and End comes after
						// the drawing call, so LevelMarkDrawer runs between the two.
						objSPlane.Begin(((Tekla.Structures.Drawing.View)drawingPart.GetView()).DisplayCoordinateSystem);
						// The new instance is not stored, so all of its effect has to come from
						// constructing it.
						new LevelMarkDrawer(Data, modelPart, (Tekla.Structures.Drawing.View)drawingPart.GetView(), points1);
						View = (Tekla.Structures.Drawing.View)drawingPart.GetView();

						objSPlane.End();
					}
				}
			}
			catch (Exception ex)
			{
				ex.ToString();
				return false;
			}
			return true;
		}
		#endregion Run
		#region private void GetValuesFromDialog()
		/// <summary>
		/// Replaces each value that IsDefaultValue reports as unset. The four text-property fields
		/// get the same looked-up text, the two item lists get an empty string, and every index
		/// field gets 0.
		/// </summary>
		private void GetValuesFromDialog()
		{
			if (IsDefaultValue(Data.CbMark3TextProp))
				Data.CbMark3TextProp = cb.auh(93555);
			if (IsDefaultValue(Data.CbTextMark3Attr))
				Data.CbTextMark3Attr = cb.auh(93555);
			if (IsDefaultValue(Data.CbMark3CreateInd))
				Data.CbMark3CreateInd = 0;
			if (IsDefaultValue(Data.CbMark3RebarPosInd))
				Data.CbMark3RebarPosInd = 0;
			if (IsDefaultValue(Data.CbMark4CreateInd))
				Data.CbMark4CreateInd = 0;
			if (IsDefaultValue(Data.CbMark4RebarPosInd))
				Data.CbMark4RebarPosInd = 0;
			if (IsDefaultValue(Data.Mark1Items))
				Data.Mark1Items = string.Empty;
			if (IsDefaultValue(Data.Mark2Items))
				Data.Mark2Items = string.Empty;
			if (IsDefaultValue(Data.CbMark1TextProp))
				Data.CbMark1TextProp = cb.auh(93555);
			if (IsDefaultValue(Data.CbMark2TextProp))
				Data.CbMark2TextProp = cb.auh(93555);
			if (IsDefaultValue(Data.CbMark1UnitsInd))
				Data.CbMark1UnitsInd = 0;
			if (IsDefaultValue(Data.CbMark2UnitsInd))
				Data.CbMark2UnitsInd = 0;
			if (IsDefaultValue(Data.CbMark1FormatInd))
				Data.CbMark1FormatInd = 0;
			if (IsDefaultValue(Data.CbMark2FormatInd))
				Data.CbMark2FormatInd = 0;
			if (IsDefaultValue(Data.CbMark1PrecisionInd))
				Data.CbMark1PrecisionInd = 0;
			if (IsDefaultValue(Data.CbMark2PrecisionInd))
				Data.CbMark2PrecisionInd = 0;
		}

		#endregion private void GetValuesFromDialog()
		#region private void SetDefaultValue(ref int a_Value, int a_DefaultValue)
		/// <summary>
		/// Applies the same check-and-replace for a single value through a ref parameter, with
		/// overloads for int, string and double.
		/// </summary>
		private void SetDefaultValue(ref int a_Value, int a_DefaultValue)
		{
			if (IsDefaultValue(a_Value))
				a_Value = a_DefaultValue;
		}

		#endregion private void SetDefaultValue(ref int a_Value, int a_DefaultValue)
		#region private void SetDefaultValue(ref string a_Value, string a_DefaultValue)
		private void SetDefaultValue(ref string a_Value, string a_DefaultValue)
			{
				if (IsDefaultValue(a_Value))
					a_Value = a_DefaultValue;
			}

		#endregion private void SetDefaultValue(ref string a_Value, string a_DefaultValue)
		#region private void SetDefaultValue(ref double a_Value, double a_DefaultValue)
		private void SetDefaultValue(ref double a_Value, double a_DefaultValue)
				{
					if (IsDefaultValue(a_Value))
						a_Value = a_DefaultValue;
				}

		#endregion private void SetDefaultValue(ref double a_Value, double a_DefaultValue)
	}
}
