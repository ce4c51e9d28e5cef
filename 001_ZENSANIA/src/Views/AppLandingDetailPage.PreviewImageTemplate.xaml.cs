/*
 * Builds in code the content of a data template: a one-row grid with three equal-width columns,
 * each holding a cached preview image. LoadDataTemplate creates the grid and its own name scope,
 * then calls CreatePreviewImage once per column. Each image binds its ClassId and Source to the
 * item's Image1–3 and image1–3 properties. Its tap command is bound against the element found by
 * FindInParents, which searches the name scopes of parentValues, so parentValues must be set
 * before LoadDataTemplate runs.
 */
using FFImageLoading.Forms;
using FFImageLoading.Work;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZENSANIA.Views
{
    public partial class AppLandingDetailPage : ContentPage
    {
        private sealed partial class PreviewImageTemplate
        {
            /// <summary>
            /// The elements the template is built under; FindInParents looks up "carousel" in
            /// their name scopes.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var grid = new Grid { ColumnSpacing = 18 };
                // A fresh scope on the grid keeps the "image1" to "image3" names unique per
                // template instance, since the same names are registered again for every item.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Column indexes 0, 1 and 2 place one image in each star column.
                grid.Children.Add(CreatePreviewImage(nameScope, "image1", "Image1", "image1", 0, "BindingContext.PreviewImageClicked1"));
                grid.Children.Add(CreatePreviewImage(nameScope, "image2", "Image2", "image2", 1, "BindingContext.PreviewImageClicked2"));
                grid.Children.Add(CreatePreviewImage(nameScope, "image3", "Image3", "image3", 2, "BindingContext.PreviewImageClicked3"));

                return grid;
            }

            private CachedImage CreatePreviewImage(INameScope nameScope, string name, string classIdPath, string sourcePath, int column, string commandPath)
            {
                var image = new CachedImage();
                nameScope.RegisterName(name, image);
                // Any existing StyleId is kept; otherwise the registered name is used.
                if (image.StyleId == null)
                {
                    image.StyleId = name;
                }

                image.SetBinding(Element.ClassIdProperty, classIdPath);
                image.LoadingPriority = LoadingPriority.Highest;
                image.SetBinding(CachedImage.SourceProperty, sourcePath);
                Grid.SetRow(image, 0);
                Grid.SetColumn(image, column);
                image.Aspect = Aspect.AspectFill;

                var tap = new TapGestureRecognizer();
                // With the carousel as source, the "BindingContext.PreviewImageClickedN" path
                // reads the command from the carousel's binding context, not from the item. If no
                // carousel is found, the source is null.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: FindInParents("carousel")));
                // The path "." passes the item bound to the image as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                image.GestureRecognizers.Add(tap);

                return image;
            }

            private object FindInParents(string name)
            {
                if (parentValues == null)
                {
                    return null;
                }

                // The first match wins, in array order; entries that are not bindable objects, or
                // have no name scope, are skipped.
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        var scope = NameScope.GetNameScope(bindable);
                        var found = scope?.FindByName(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }

                return null;
            }
        }
    }
}
