// Stand-in for the host application's instrument framework: the resource and nine-grid image helpers,
// in WPF terms (WPF does not run here, so these are followed through the code).
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace NationalInstruments
{
    public static class ResourceHelpers
    {
        /// <summary>
        /// Makes the pack URI of a resource of the type's assembly.
        /// </summary>
        public static Uri MakeResourceUri(Type type, string path)
        {
            return new Uri($"pack://application:,,,/{type.Assembly.GetName().Name};component/{path}");
        }
    }
}

namespace NationalInstruments.Core
{
    /// <summary>
    /// An image drawn on a nine-grid, read from its XML resource.
    /// </summary>
    public sealed class NineGridData
    {
        private NineGridData(XElement grid)
        {
            Grid = grid;
        }

        public XElement Grid { get; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Reads the nine-grid resource, or gives null where it is missing.
        /// </summary>
        public static NineGridData FromUri(Uri uri)
        {
            try
            {
                using (var stream = Application.GetResourceStream(uri)?.Stream)
                {
                    return stream == null ? null : new NineGridData(XElement.Load(stream));
                }
            }
            catch (IOException)
            {
                return null;
            }
        }
    }

    public static class RenderData
    {
        /// <summary>
        /// Renders the nine-grid at the given size; this host draws no art, so the image is blank.
        /// </summary>
        public static ImageSource NineGridToImage(NineGridData data, Size size)
        {
            if (data == null)
            {
                return null;
            }

            var width = (int)size.Width;
            var height = (int)size.Height;
            return BitmapSource.Create(width, height, 96, 96, PixelFormats.Pbgra32, null, new byte[width * height * 4], width * 4);
        }
    }
}
