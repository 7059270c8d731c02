using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using NationalInstruments;
using System.IO;

namespace NationalInstruments.InstrumentFramework.Digital.Resources
{
    /// <summary>
    /// Image resources for the archetype instruments.
    /// </summary>
    public class Images
    {
        #region resource source paths                                                                              
        // These sample images override the default icons in order to more clearly indicate which instrument is
        // which, but actual instruments may in fact choose to keep using the default icons. Each instrument template
        // includes a default set of icons to let you know where to put the images.

        /// <summary>
        /// The active state output 32x32 resource.
        /// </summary>
        public const string output_32x32Source = @"resources/images/output_32x32.png";

        /// <summary>
        /// The active state output 16x16 resource.
        /// </summary>
        public const string output_16x16Source = @"resources/images/output_16x16.png";

        /// <summary>
        /// The active state input 32x32 resource.
        /// </summary>
        public const string input_32x32Source = @"resources/images/input_32x32.png";

        /// <summary>
        /// The active state input 16x16 resource.
        /// </summary>
        public const string input_16x16Source = @"resources/images/input_16x16.png";
        #endregion

        /// <summary>
        /// Prevents a default instance of images from being created.
        /// </summary>
        private Images()
        {
        }

        /// <summary>
        /// Helper to get an embedded resource.
        /// </summary>
        /// <param name="name">The name of the resource to get.</param>
        /// <returns>The resource.</returns>
        public static BitmapImage GetResource(string name)
        {
            // Each call loads a new image, so callers that need it often should keep the result.
            StreamResourceInfo info;

            try
            {
                // A missing resource raises IOException, which is turned into a null return;
                // callers must handle null.
                info = Application.GetResourceStream(ResourceHelpers.MakeResourceUri(typeof(Images), name));
            }
            catch (System.IO.IOException)
            {
                // Fail gracefully if resource is missing.
                return null;
            }

            var image = new BitmapImage();
            image.BeginInit();
            // The stream is read during EndInit, so it has to be set between BeginInit and
            // EndInit.
            image.StreamSource = info.Stream;
            image.EndInit();
            // A frozen image can be used from threads other than the one that created it.
            image.Freeze();

            return image;
        }

        /// <summary>
        /// Gets the active state output 32x32 resource.
        /// </summary>
        public static BitmapImage output_32x32
        {
            get { return GetResource(output_32x32Source); }
        }

        /// <summary>
        /// The active state output 16x16 resource.
        /// </summary>
        public static BitmapImage output_16x16
        {
            get { return GetResource(output_16x16Source); }
        }

        /// <summary>
        /// The active state input 32x32 resource.
        /// </summary>
        public static BitmapImage input_32x32
        {
            get { return GetResource(input_32x32Source); }
        }

        /// <summary>
        /// The active state input 16x16 resource.
        /// </summary>
        public static BitmapImage input_16x16
        {
            get { return GetResource(input_16x16Source); }
        }
    }
}
