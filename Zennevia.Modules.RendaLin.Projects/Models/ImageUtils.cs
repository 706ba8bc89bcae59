/*
 * Writes resized or cropped copies of media images into an output folder and picks matching file
 * extensions and WPF encoders. Resize and Crop both build an output path from the folder, an
 * identifier and GetExtension. They then either copy a .png or .jpg source as is or encode a frame
 * with CreateBitmapEncoder. CreateBitmapEncoder uses the same FileExtension.SupportAlpha test as
 * GetExtension, so the encoded format agrees with the file name. One SolidColorBrush converter,
 * built in the static constructor, is shared by all Crop calls.
 */
using Zennevia.Drawing.ThumbnailsManager;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using Zennevia.Wpf.Drawing.Cropping;
using System;
using System.ComponentModel;
using System.IO;
using File = System.IO.File;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    public class ImageUtils
    {
        /// <summary>
        /// Turns the crop setting's background color string, for example "#FF000000" or "White",
        /// into a brush; it is built once in the static constructor and shared by every Crop call.
        /// </summary>
        private static TypeConverter _solidColorBrushConverter;

        static ImageUtils()
        {
            _solidColorBrushConverter = TypeDescriptor.GetConverter(typeof(SolidColorBrush));
        }

        /// <summary>
        /// Maps a source extension to the extension of written files: ".png" when
        /// FileExtension.SupportAlpha accepts it, so transparency can be kept, otherwise ".jpg".
        /// </summary>
        public static string GetExtension(string fileExtension)
        {
            var support = FileExtension.SupportAlpha(fileExtension);

            var fileExt = ".jpg";

            if (support)
            {
                fileExt = ".png";
            }

            return fileExt;
        }

        /// <summary>
        /// Full-quality overload: a JPEG encoder gets QualityLevel 100, and a PNG encoder takes no
        /// quality at all.
        /// </summary>
        internal static BitmapEncoder CreateBitmapEncoder(string extension)
        {
            return CreateBitmapEncoder(extension, 100);
        }

        /// <summary>
        /// Uses the same SupportAlpha test as GetExtension, so for the same input the encoder
        /// format agrees with the extension GetExtension returns. imageQuality only reaches the
        /// JPEG branch, where WPF's JpegBitmapEncoder accepts 1 to 100.
        /// </summary>
        internal static BitmapEncoder CreateBitmapEncoder(string extension, int imageQuality)
        {
            var support = FileExtension.SupportAlpha(extension);

            BitmapEncoder encoder;

            if (support)
            {
                encoder = new PngBitmapEncoder();
            }
            else
            {
                encoder = new JpegBitmapEncoder() { QualityLevel = imageQuality };
            }

            return encoder;
        }

        /// <summary>
        /// This overload never overwrites an existing output file.
        /// </summary>
        public static string Resize(IMedia media, int size, string outPutDir)
        {
            return Resize(media, size, outPutDir, false);
        }

        /// <summary>
        /// Writes the media image into outPutDir as "&lt;Id&gt;&lt;ext&gt;" and returns that path,
        /// scaling it down only when a side exceeds size. Returns null when media is null or
        /// disposed or outPutDir is empty. The folder must already exist, because nothing here
        /// creates it. When the file exists and overwrite is false, nothing is written and the
        /// existing path is still returned.
        /// </summary>
        public static string Resize(IMedia media, int size, string outPutDir, bool overwrite)
        {
            string output = null;
            if (media != null && !media.IsDisposed && !string.IsNullOrEmpty(outPutDir))
            {

                // For example, outPutDir "C:\out", Id "a1" and a source extension that
                // SupportAlpha rejects give "C:\out\a1.jpg".
                output = string.Format("{0}\\{1}{2}", outPutDir, media.Id, ImageUtils.GetExtension(media.File.Extension));

                ImageSource tentativeResizedImage = null;

                if (overwrite || !File.Exists(output))
                {
                    var currentSize = media.File.Properties.Image.Size;

                    // Either side over the limit triggers a thumbnail: with size 800, a 1200x600
                    // image is reduced and a 640x480 one is not. A null thumbnail falls through to
                    // the full-size paths below.
                    if (currentSize.Width > size || currentSize.Height > size)
                    {
                        tentativeResizedImage = ThumbnailManager.GetThumbnail(media.File.AbsolutePath, size);
                    }

                    if (tentativeResizedImage == null)
                    {
                        // A .png or .jpg that needs no scaling is copied byte for byte instead of
                        // re-encoded. Any other format goes on to the encoder below at full size.
                        // The comparison is exact, case included.
                        if (media.File.Extension == ".png" || media.File.Extension == ".jpg")
                        {
                            // Skips the copy when the source already is the output file, which
                            // would otherwise copy a file onto itself.
                            if (media.AbsolutePath != output)
                            {
                                try
                                {
                                    File.Copy(media.AbsolutePath, output, true);
                                }
                                catch (IOException)
                                {
                                    // When the target cannot be written, the copy goes to
                                    // "<Id>bis<ext>" in the same folder and that path is returned
                                    // instead; a second IOException propagates to the caller.
                                    output = string.Format("{0}\\{1}bis{2}", outPutDir, media.Id, ImageUtils.GetExtension(media.File.Extension));
                                    File.Copy(media.AbsolutePath, output, true);
                                }
                            }
                            return output;
                        }
                    }

                    BitmapFrame origFrame;
                    if (tentativeResizedImage == null)
                    {
                        // Loads the original file at full size when no thumbnail was made.
                        origFrame = BitmapFrame.Create(new Uri("file://" + media.AbsolutePath));
                    }
                    else
                    {
                        origFrame = BitmapFrame.Create(tentativeResizedImage as BitmapSource);
                    }

                    BitmapEncoder encoder = CreateBitmapEncoder(media.File.Extension);

                    // FileMode.Create truncates an existing file, which is how overwrite takes
                    // effect.
                    using (FileStream fileStream = new FileStream(output, FileMode.Create))
                    {
                        encoder.Frames.Add(origFrame);
                        encoder.Save(fileStream);
                    }
                }

            }

            return output;
        }

        /// <summary>
        /// Crops the media image with the given setting, writes it to outPutDir as
        /// "&lt;name&gt;&lt;ext&gt;" and returns that path. It returns null under the same input
        /// checks as Resize. Unlike Resize, it creates the folder when missing and always writes,
        /// replacing any existing file.
        /// </summary>
        public static string Crop(IMedia media, string name, ICropSetting setting, string outPutDir)
        {
            string output = null;

            if (media != null && !media.IsDisposed && !string.IsNullOrEmpty(outPutDir))
            {

                ImageSource croppedSource = null;

                using (CropControl croppedCtrl = new CropControl())
                {
                    // Gives the control, which is created here without a window, a layout pass
                    // before its crop properties are set.
                    croppedCtrl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    croppedCtrl.Arrange(new Rect(0, 0, 1, 1));

                    croppedCtrl.CropType = (CropTypeEnum)setting.CropType;
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.CacheOption = BitmapCacheOption.None;
                    bitmap.UriSource = new Uri("file://" + media.File.AbsolutePath);
                    bitmap.EndInit();
                    croppedCtrl.Source = bitmap;

                    croppedCtrl.Ratio = setting.Ratio;
                    croppedCtrl.Scale = setting.Scale;

                    croppedCtrl.X = setting.X;
                    croppedCtrl.Y = setting.Y;
                    croppedCtrl.CropWidth = setting.CropWidth;
                    croppedCtrl.CropHeight = setting.CropHeight;

                    croppedCtrl.BackgroundColor = (SolidColorBrush)_solidColorBrushConverter.ConvertFrom(setting.BackgroundColor);

                    // The crop output is sized by the larger requested dimension: ImageWidth 600
                    // and ImageHeight 400 pass 600 to Crop. When both are 0, no crop image is made
                    // and the original is used.
                    var resizeValue = (int?)Math.Max(setting.ImageHeight, setting.ImageWidth);
                    if (resizeValue == 0)
                    {
                        croppedSource = null;
                    }
                    else
                    {
                        croppedSource = croppedCtrl.Crop(resizeValue);
                    }

                    var extension = string.Empty;

                    // Transparency in the cropped result forces ".png". Otherwise the source
                    // extension is passed through GetExtension below.
                    if (croppedCtrl.ContainsAlpha())
                    {
                        extension = ".png";
                    }
                    else
                    {
                        extension = media.File.Extension;
                    }

                    output = string.Format("{0}\\{1}{2}", outPutDir, name, ImageUtils.GetExtension(extension));

                    if (!Directory.Exists(outPutDir))
                    {
                        Directory.CreateDirectory(outPutDir);
                    }

                    if (croppedSource == null)
                    {
                        // With no crop image, a .png or .jpg source is copied unchanged, replacing
                        // any existing output file; other formats are re-encoded at full size
                        // below.
                        if (media.File.Extension == ".png" || media.File.Extension == ".jpg")
                        {
                            File.Copy(media.AbsolutePath, output, true);
                            return output;
                        }
                    }

                    BitmapFrame origFrame;
                    if (croppedSource == null)
                    {
                        origFrame = BitmapFrame.Create(new Uri("file://" + media.AbsolutePath));
                    }
                    else
                    {
                        origFrame = BitmapFrame.Create(croppedSource as BitmapSource);
                    }

                    BitmapEncoder encoder = CreateBitmapEncoder(extension);

                    // An IOException while writing is ignored, and the output path is still
                    // returned.
                    try
                    {
                        using (FileStream fileStream = new FileStream(output, FileMode.Create))
                        {
                            encoder.Frames.Add(origFrame);
                            encoder.Save(fileStream);
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }
            return output;
        }
    }
}
