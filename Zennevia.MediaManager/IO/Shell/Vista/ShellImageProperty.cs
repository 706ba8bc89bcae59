using Zennevia.IO;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using static Microsoft.WindowsAPICodePack.Shell.PropertySystem.ShellProperties;
using System;
using System.Windows;

namespace Zennevia.MediaManager.IO.Shell.Vista
{
    /// <summary>
    /// Reads image details from the shell property system of a file. The property set is captured
    /// once at construction and queried on each access.
    /// </summary>
    public class ShellImageProperty : IImageProperty
    {
        private PropertySystemImage _imageProperty = null;
        private Size _size = Size.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellImageProperty"/> class.
        /// </summary>
        /// <param name="systemProperty">The system property.</param>
        public ShellImageProperty(ShellProperties systemProperty)
        {
            _imageProperty = systemProperty.System.Image;
        }

        /// <summary>
        /// Returns string representing the Width and the Height of the image. Formatted like : 400 x 300
        /// </summary>
        /// <value>The dimension.</value>
        public string Dimension
        {
            // Returned as the shell formats it, for example "400 x 300", not parsed into numbers.
            get { return _imageProperty.Dimensions.Value; }
        }

        /// <summary>
        /// Gets the horizontal resolution.
        /// </summary>
        /// <value>The horizontal resolution.</value>
        public double? HorizontalResolution
        {
            // Null when the shell has no resolution value for the file.
            get { return _imageProperty.HorizontalResolution.Value; }
        }

        /// <summary>
        /// Gets the vertical resolution.
        /// </summary>
        /// <value>The vertical resolution.</value>
        public double? VerticalResolution
        {
            get { return _imageProperty.VerticalResolution.Value; }
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size.</value>
        public Size Size
        {
            get {
                // Size.Empty marks "not yet read". A failed read leaves it empty, so the shell is
                // queried again on the next access.
                if (_size == Size.Empty)
                {
                    try
                    {
                        object width = _imageProperty.HorizontalSize.Value;
                        object height = _imageProperty.VerticalSize.Value;

                        _size = new Size(Convert.ToDouble(width), Convert.ToDouble(height));
                    }
                    catch (Exception)
                    {
                    }
                    
                }
                
                    // Still Size.Empty when the read threw.
                    return _size; 
                }
        }
    }
}
