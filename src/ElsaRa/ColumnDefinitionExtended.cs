/*
 * A grid column with a Visible property. While Visible is false, coercion forces Width and
 * MinWidth to 0. Setting it back to true coerces both again, so the locally set values or the
 * defaults (a 1* width, min 0) come back.
 */
using System.Windows;
using System.Windows.Controls;

namespace ElsaRa
{
    public class ColumnDefinitionExtended : ColumnDefinition
    {
        public static DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool),
            typeof(ColumnDefinitionExtended),
            new PropertyMetadata(true, OnVisibleChanged));

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// Metadata is overridden only for this type, so plain columns keep their defaults. The
        /// coerce callbacks run on every width change, so a width set while the column is hidden
        /// still reads 0 until it is shown.
        /// </summary>
        static ColumnDefinitionExtended()
        {
            WidthProperty.OverrideMetadata(
                typeof(ColumnDefinitionExtended),
                new FrameworkPropertyMetadata(
                    new GridLength(1, GridUnitType.Star),
                    null,
                    new CoerceValueCallback(CoerceWidth)
                    ));

            MinWidthProperty.OverrideMetadata(
                typeof(ColumnDefinitionExtended),
                new FrameworkPropertyMetadata(
                    0.0,
                    null,
                    new CoerceValueCallback(CoerceMinWidth)
                    ));
        }

        public static void SetVisible(DependencyObject obj, bool nVisible)
        {
            obj.SetValue(VisibleProperty, nVisible);
        }

        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibleProperty);
        }

        static void OnVisibleChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            // Changing Visible does not change Width itself, so both values have to be coerced
            // again here.
            obj.CoerceValue(WidthProperty);
            obj.CoerceValue(MinWidthProperty);
        }

        static object CoerceWidth(DependencyObject obj, object nValue)
        {
            if (!((ColumnDefinitionExtended)obj).Visible)
                return new GridLength(0.0);

            return nValue;
        }

        static object CoerceMinWidth(DependencyObject obj, object nValue)
        {
            if (!((ColumnDefinitionExtended)obj).Visible)
                return 0.0;

            return nValue;
        }
    }
}
