using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// Crop control showing a <see cref="FixedCrop"/> or a <see cref="FreeCrop"/> depending on
    /// CropType. Every crop value is bound two-way to the shown view, and the crop methods are
    /// passed on to it.
    /// </summary>
    public class CropControl : CropBase
    {
        /// <summary>
        /// The values bound to the shown view, the source first so the others apply to it.
        /// </summary>
        private static readonly DependencyProperty[] BoundProperties =
        {
            SourceProperty, RatioProperty, ScaleProperty, XProperty, YProperty, CropWidthProperty, CropHeightProperty,
            CropPixelWidthProperty, CropPixelHeightProperty, BackgroundColorProperty, CropControlScaleProperty, ZoomSizeProperty, ScaleModeProperty
        };

        private CropBase _crop;

        /// <summary>
        /// Initializes a new instance of the <see cref="CropControl"/> class, showing the view of
        /// the default crop type.
        /// </summary>
        public CropControl()
        {
            ShowCrop(CropType);
        }

        /// <summary>
        /// Replaces the shown view by the one of the new crop type.
        /// </summary>
        /// <param name="cropType">Type of the crop.</param>
        protected override void OnCropTypeChanged(CropTypeEnum cropType)
        {
            ShowCrop(cropType);
            base.OnCropTypeChanged(cropType);
        }

        private void ShowCrop(CropTypeEnum cropType)
        {
            // The old view is disposed first, which clears its bindings, so it no longer writes
            // into this control.
            if (_crop != null)
            {
                _crop.Dispose();
            }

            _crop = cropType == CropTypeEnum.Free ? (CropBase)new FreeCrop() : new FixedCrop();
            foreach (DependencyProperty property in BoundProperties)
            {
                Binding binding = new Binding(property.Name);
                binding.Source = this;
                binding.Mode = BindingMode.TwoWay;
                _crop.SetBinding(property, binding);
            }
            Content = _crop;
        }

        /// <summary>
        /// Fits the crop.
        /// </summary>
        public override void Fit()
        {
            _crop.Fit();
        }

        /// <summary>
        /// Centers the crop.
        /// </summary>
        public override void Center()
        {
            _crop.Center();
        }

        /// <summary>
        /// Resets the crop.
        /// </summary>
        public override void Reset()
        {
            _crop.Reset();
        }

        /// <summary>
        /// Returns true if <see cref="Crop"/> will have some transparent area.
        /// </summary>
        public override bool ContainsAlpha()
        {
            return _crop.ContainsAlpha();
        }

        /// <summary>
        /// Crops the source.
        /// </summary>
        /// <param name="size">The length of the longer side, null for the source size.</param>
        public override ImageSource Crop(int? size)
        {
            return _crop.Crop(size);
        }

        /// <summary>
        /// Scales the shown view.
        /// </summary>
        /// <param name="mode">The scale mode.</param>
        public override void ZoomTo(ScaleMode mode)
        {
            _crop.ZoomTo(mode);
        }

        /// <summary>
        /// Disposes the shown view, then this control.
        /// </summary>
        public override void Dispose()
        {
            _crop.Dispose();
            base.Dispose();
        }
    }
}
