/*
 * Extension helpers for WPF user interfaces: binding the Help command to a Tekla help topic,
 * running a one-off double animation, walking the visual tree to find controls by type, name,
 * index or a slash-separated path, and converting colors between WPF and System.Drawing. The path
 * lookup in GetControlsFromPath builds on GetControlByName, GetControlByNumber and ListControls,
 * each of which inspects only the direct children of the current element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Tekla.Structures.Dialog;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;

namespace pelnovel.Extensions
{
    public static class WpfExtensions
    {
        public static CommandBinding AddTeklaHelp(this UIElement window, string helpPath)
        {
            if (window == null)
                return null;
            
            CommandBinding helpBinding = new CommandBinding(ApplicationCommands.Help);
            // CanExecute is forced true so the Help command (F1 by default) always opens the
            // topic; the returned binding lets a caller remove it later.
            helpBinding.CanExecute += (_, args) => args.CanExecute = true;
            helpBinding.Executed += (sender, args) => HelpViewer.DisplayHelpTopic(helpPath);
            window.CommandBindings.Add(helpBinding);

            return helpBinding;
        }

        public static void AnimateDoubleProperty(
            this FrameworkElement element, double from, double to, 
            TimeSpan duration, object property)
        {
            var storyboard = new Storyboard();
            var animation = new DoubleAnimation
            {
                BeginTime = new TimeSpan(0)
            };
            // The animation targets the element by its Name, which Begin resolves in the parent's
            // name scope below, so the element needs a Name registered there.
            animation.SetValue(Storyboard.TargetNameProperty, element.Name);
            Storyboard.SetTargetProperty(animation, new PropertyPath(property));
            animation.From = from;
            animation.To = to;
            animation.Duration = new Duration(duration);
            storyboard.Children.Add(animation);

            storyboard.Begin((FrameworkElement)VisualTreeHelper.GetParent(element));
        }

        /// <summary>
        /// Lazy depth-first, pre-order search; the root itself is never yielded, and matching
        /// elements are still searched for nested matches.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject root) where T: DependencyObject
        {
            if (root == null)
                yield break;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is T dependencyObject)
                    yield return dependencyObject;
                foreach (T descendant in FindVisualChildren<T>(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// Checks direct children only; a matching child that is not a UIElement comes back as
        /// null.
        /// </summary>
        public static DependencyObject GetControlByName(this DependencyObject root, string name)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(root);
            
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if ((string) child.GetValue(FrameworkElement.NameProperty) == name)
                    return child as UIElement;
            }

            return null;
        }

        public static ICollection<UIElement> GetControlsFromPath(this DependencyObject root, string path)
        {
            List<UIElement> controlList = new List<UIElement>();

            if (path == null || path == string.Empty)
                return controlList;

            // Path segments split on either slash with empties dropped, so each item has at least
            // one character; for example "%FIRSTCHILD/:2/OkButton" takes the first child, then its
            // third child, then the direct child named OkButton.
            string[] controlPath = path.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);

            DependencyObject control = root;

            foreach (string item in controlPath)
            {
                if (item == "%FIRSTCHILD")
                {
                    control = VisualTreeHelper.GetChild(control, 0);
                }
                else if (item == "%LASTCHILD")
                {
                    control = VisualTreeHelper.GetChild(control, VisualTreeHelper.GetChildrenCount(control) - 1);
                }
                else if (item[0] == ':')
                {
                    control = GetControlByNumber(item, control);
                }
                else if (item == "%ALL")
                {
                    ListControls(control, controlList);
                    // %ALL ends the walk early and returns the current control's direct children
                    // rather than the control itself.
                    return controlList;
                }
                else if (item == "%PARENT" && VisualTreeHelper.GetParent(control) != null)
                {
                    control = VisualTreeHelper.GetParent(control);
                }
                else
                {
                    DependencyObject ctrlByName = GetControlByName(control, item);

                    // An unknown name stops the walk with an empty list.
                    if (ctrlByName == null)
                        return controlList;

                    control = ctrlByName;
                }
            }
            // A path of only separators leaves control at root, so root itself is returned.
            controlList.Add((UIElement)control);

            return controlList;
        }

        public static void ListControls(this DependencyObject root, ICollection<UIElement> controlList)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < childrenCount; i++)
                controlList.Add((UIElement)VisualTreeHelper.GetChild(root, i));
        }

        public static System.Drawing.Color ToDrawingColor(this Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static Color ToWpfColor(this System.Drawing.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        private static DependencyObject GetControlByNumber(string number, DependencyObject control)
        {
            // For ":3" the result is 3; text that does not parse leaves result 0, selecting the
            // first child, and an out-of-range index keeps the current control so the walk
            // continues from it.
            int.TryParse(number.Remove(0, 1), out int result);

            if (result > -1 && VisualTreeHelper.GetChildrenCount(control) > result)
                return VisualTreeHelper.GetChild(control, result);

            return control;
        }
    }
}
