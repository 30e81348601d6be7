/*
 * Two WPF button subclasses that carry image sources as dependency properties for templates or
 * styles to display. ImageButton holds one image per visual state but chooses none itself.
 * ImageToggleButton holds an unchecked and a checked image and ignores clicks once checked, so a
 * user can check it but only code can uncheck it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ElsaRa
{
	#region Image Button class ,customized to hold four different images to suit UI requirement
	/// <summary>
	/// The four images are normal, hover, pressed and disabled; which one shows is left to the
	/// control's template or style.
	/// </summary>
	internal class ImageButton : Button
	{
		/// <summary>
		/// XAML and bindings find these properties by their registered names, such as
		/// "ImageNormal", not by the field names. Inherits lets a value set on an ancestor flow
		/// down to descendant elements, and the default is null.
		/// </summary>
		public static readonly DependencyProperty ImagePropertyNormal = DependencyProperty.Register(
		   "ImageNormal", typeof(ImageSource), typeof(ImageButton),
		   new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty ImagePropertyHover = DependencyProperty.Register(
		   "ImageHover", typeof(ImageSource), typeof(ImageButton),
		   new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty ImagePropertyPressed = DependencyProperty.Register(
		   "ImagePressed", typeof(ImageSource), typeof(ImageButton),
		   new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty ImagePropertyDisabled = DependencyProperty.Register(
		   "ImageDisabled", typeof(ImageSource), typeof(ImageButton),
		   new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// The XAML loader and bindings call SetValue directly, so logic added to these wrappers
		/// would not run for them.
		/// </summary>
		public ImageSource ImageNormal
		{
			get
			{
				return (ImageSource)GetValue(ImagePropertyNormal);
			}
			set
			{
				SetValue(ImagePropertyNormal, value);
			}
		}

		public ImageSource ImageHover
		{
			get
			{
				return (ImageSource)GetValue(ImagePropertyHover);
			}
			set
			{
				SetValue(ImagePropertyHover, value);
			}
		}

		public ImageSource ImagePressed
		{
			get
			{
				return (ImageSource)GetValue(ImagePropertyPressed);
			}
			set
			{
				SetValue(ImagePropertyPressed, value);
			}
		}

		public ImageSource ImageDisabled
		{
			get
			{
				return (ImageSource)GetValue(ImagePropertyDisabled);
			}
			set
			{
				SetValue(ImagePropertyDisabled, value);
			}
		}
	}
	#endregion

	#region Image Toggle button class,customized to ignore clicks while checked
	public class ImageToggleButton : System.Windows.Controls.Primitives.ToggleButton
	{
		public static readonly DependencyProperty ImageTogglePropertyNormal = DependencyProperty.Register(
		   "ImageToggleNormal", typeof(ImageSource), typeof(ImageToggleButton),
		   new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty ImageTogglePropertyChecked = DependencyProperty.Register(
		   "ImageToggleChecked", typeof(ImageSource), typeof(ImageToggleButton),
		   new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
		public ImageSource ImageToggleNormal
		{
			get
			{
				return (ImageSource)GetValue(ImageTogglePropertyNormal);
			}
			set
			{
				SetValue(ImageTogglePropertyNormal, value);
			}
		}

		public ImageSource ImageToggleChecked
		{
			get
			{
				return (ImageSource)GetValue(ImageTogglePropertyChecked);
			}
			set
			{
				SetValue(ImageTogglePropertyChecked, value);
			}
		}
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Controls.Primitives.ButtonBase.Click" /> event.
		/// </summary>
		protected override void OnClick()
		{
			// Returning before base.OnClick skips the toggle, the Click event and any command, so
			// a checked button stays checked.
			if (IsChecked == true)
				return;
			base.OnClick();
		}

	}
	#endregion
}
