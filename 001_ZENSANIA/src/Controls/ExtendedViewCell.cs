/*
 * ViewCell with one extra bindable property, SelectedBackgroundColor, which reads as Color.Default
 * until something sets it.
 */
using Xamarin.Forms;

namespace ZENSANIA.Controls
{
    public class ExtendedViewCell : ViewCell
    {
            public static readonly BindableProperty SelectedBackgroundColorProperty =
                BindableProperty.Create(propertyName: nameof(SelectedBackgroundColor),
                    returnType: typeof(Color),
                    declaringType: typeof(ExtendedViewCell),
                    defaultValue: Color.Default,
                    defaultValueCreator: null,
                    propertyChanged: null);

            /// <summary>
            /// Wrapper over SelectedBackgroundColorProperty, so values set from XAML, bindings or
            /// code all land in the same bindable store; nothing in this class reads the value
            /// back.
            /// </summary>
            public Color SelectedBackgroundColor
            {
                set
                {
                    SetValue(SelectedBackgroundColorProperty, value);
                }
                get
                {
                    return (Color)GetValue(SelectedBackgroundColorProperty);
                }
            }
        }
    }
