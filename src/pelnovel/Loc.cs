/*
 * A XAML markup extension that turns a key into localized text through the static Localization
 * object, falling back to the key itself when no Localization is set. When it is evaluated inside
 * a Window, it registers that window once. After the window's content renders, the strings on
 * buttons, labels and text blocks inside the Tekla button-bar and save/load controls are passed
 * through the same translation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Tekla.Structures.Dialog.UIControls;
using System.Windows.Media;

namespace pelnovel
{
  //---------------
  [MarkupExtensionReturnType(typeof(object))]
  public class Loc : MarkupExtension
  {
    //---------------
    public Loc(object obj)
    {
      // A non-string argument leaves _key null.
      if (!(obj is string))
        return;
      _key = (obj as string);
    }

    public static CSLocalization Localization = null;

    //---------------
    public static void TranslateTeklaControls(Window window)
    {
      List<Visual> visuals = new List<Visual>();
      // Only descendants of these four Tekla control types are translated, not every control in
      // the window.
      visuals.AddRange(GetChildrenOfType<WpfCreateApplyCancel>(window));
      visuals.AddRange(GetChildrenOfType<WpfOkApplyModifyGetOnOffCancel>(window));
      visuals.AddRange(GetChildrenOfType<WpfOkCreateCancel>(window));
      visuals.AddRange(GetChildrenOfType<WpfSaveLoad>(window));
      foreach (var visual in visuals)
      {
        List<Visual> controlls = new List<Visual>();
        controlls.AddRange(GetChildrenOfType<Button>(visual));
        controlls.AddRange(GetChildrenOfType<Label>(visual));
        controlls.AddRange(GetChildrenOfType<TextBlock>(visual));
        foreach (var controll in controlls)
        {
          // Only string content is replaced, so a button or label that holds other elements keeps
          // its content.
          if (typeof(Button).IsAssignableFrom(controll.GetType()) &&
            (controll as Button).Content is string)
            (controll as Button).Content = Localization.GetText((controll as Button).Content as string);
          else if (typeof(Label).IsAssignableFrom(controll.GetType()) && (controll as Label).Content is string)
            (controll as Label).Content = Localization.GetText((controll as Label).Content as string);
          else if (typeof(TextBlock).IsAssignableFrom(controll.GetType()) && (controll as TextBlock).Text != null)
            (controll as TextBlock).Text = Localization.GetText((controll as TextBlock).Text);
        }
      }
    }

    //---------------
    public override object ProvideValue(IServiceProvider provider)
    {
      var rootObjectProvider = provider.GetService(typeof(System.Xaml.IRootObjectProvider)) as System.Xaml.IRootObjectProvider;
      if (rootObjectProvider != null)
      {
        if (rootObjectProvider.RootObject is Window)
        {
          var window = rootObjectProvider.RootObject as Window;
          if (window != null)
            if(!_windows.Contains(window))
            {
              _windows.Add(window);
              // Translation waits until the content has rendered, when the Tekla controls are in
              // the tree.
              window.ContentRendered += delegate { TranslateTeklaControls(window); };
              // Dropping the window on close keeps the static list from holding closed windows.
              window.Closed += delegate { _windows.Remove(window); };
            }
        }
      }

      var str = _key;
      if (Localization != null)
        str = Localization.GetText(_key);

      return str;
    }

    //---------------
    static List<Window> _windows = new List<Window>();
    string _key;

    //---------------
    static IEnumerable<T> GetChildrenOfType<T>(Visual viewControl) where T : Visual
    {
      foreach (var child in LogicalTreeHelper.GetChildren(viewControl))
      {
        if (child is Visual)
        {
          var vc = (child as Visual);

          // The search does not descend into a match, so a T nested inside another T is not
          // returned.
          if (vc is T)
            yield return vc as T;
          else
            foreach (var item in GetChildrenOfType<T>(vc))
              yield return item;
        }
      }
      yield break;
    }
  }
}
