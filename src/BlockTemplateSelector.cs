/*
 * Picks the data template for a block item by finding the GameArea that encloses the item's
 * container and reading one of its resources by the item's type. Text wrappers get
 * "TextBlockTemplate" and graphic wrappers get "GraphicBlockTemplate". Any other item type, or a
 * container with no GameArea ancestor, gets null, so no template is chosen.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Haplous.ViewModel;
using JetBrains.Annotations;

namespace Haplous
{
    [UsedImplicitly]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class BlockTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, [NotNull] DependencyObject container)
        {
            // The templates live in the GameArea's own resources, so that ancestor must be found
            // before either key can be read.
            var gameArea = FindParent<GameArea>(container);
            if (gameArea == null)
            {
                return null;
            }

            if (item is TextBlockWrapper)
            {
                return (DataTemplate) gameArea.Resources["TextBlockTemplate"];
            }

            if (item is GraphicBlockWrapper)
            {
                return (DataTemplate) gameArea.Resources["GraphicBlockTemplate"];
            }

            return null;
        }

        [CanBeNull]
        private T FindParent<T>([CanBeNull] DependencyObject element) where T : UIElement
        {
            if (element == null)
            {
                return default(T);
            }

            // The visual parent is checked before the logical Parent of a FrameworkElement, so the
            // search still works where the two trees differ. Recursion follows the visual parent
            // when there is one and otherwise the logical one, and it returns null at the root.
            DependencyObject parentDependencyObject = VisualTreeHelper.GetParent(element);

            var parentElement = parentDependencyObject as T;
            if (parentElement != null)
            {
                return parentElement;
            }

            var frameworkElement = element as FrameworkElement;

            if (frameworkElement != null)
            {
                parentElement = frameworkElement.Parent as T;
                if (parentElement != null)
                {
                    return parentElement;
                }
            }

            return parentDependencyObject != null
                       ? FindParent<T>(parentDependencyObject)
                       : (frameworkElement != null
                              ? FindParent<T>(frameworkElement.Parent)
                              : default(T));
        }
    }
}
