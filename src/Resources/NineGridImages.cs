/*
 * Exposes a fixed set of nine-grid image resources as static properties, each pairing a constant
 * resource path with a getter that loads it through GetResource. GetResource builds a resource URI
 * for this type, loads nine-grid data from it, and sets it to stretch both ways before returning
 * it. Nothing is cached, so each property read calls FromUri again.
 */
namespace NationalInstruments.InstrumentFramework.Digital.Resources
{
    using NationalInstruments.Core;
    public class NineGridImages
    {
        /// <summary>
        /// Public constants let callers name a path without loading it; as C# constants, their
        /// values are compiled into calling code, so changing a path needs those callers rebuilt.
        /// </summary>
        public const string output_dropdown_16x16Source = "resources/ninegridimages/output_dropdown_16x16.xml";
        public const string output_24x24Source = "resources/ninegridimages/output_24x24.xml";
        public const string input_16x16Source = "resources/ninegridimages/input_16x16.xml";
        public const string input_255x100Source = "resources/ninegridimages/input_255x100.xml";
        public const string input_dropdown_16x16Source = "resources/ninegridimages/input_dropdown_16x16.xml";
        public const string input_24x24Source = "resources/ninegridimages/input_24x24.xml";
        public const string output_40x40Source = "resources/ninegridimages/output_40x40.xml";
        public const string output_16x16Source = "resources/ninegridimages/output_16x16.xml";
        public const string output_255x100Source = "resources/ninegridimages/output_255x100.xml";
        public const string input_40x40Source = "resources/ninegridimages/input_40x40.xml";

        /// <summary>
        /// The private constructor keeps the class static-only.
        /// </summary>
        private NineGridImages()
        {
        }

        /// <summary>
        /// Returns null when FromUri yields null, so callers of every property must handle a
        /// missing resource.
        /// </summary>
        public static NineGridData GetResource(string name)
        {
            // The type is passed along with the path so MakeResourceUri can build the URI for this
            // type's resources.
            NineGridData resource = NineGridData.FromUri(NationalInstruments.ResourceHelpers.MakeResourceUri(typeof(NineGridImages), name));
            if (resource == null)
                return null;
            // Stretch on both axes lets the image fill its container instead of keeping its
            // natural size; it is set only on a successfully loaded object.
            resource.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            resource.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            return resource;
        }

        /// <summary>
        /// Each property below forwards its matching constant to GetResource and keeps no copy of
        /// the result.
        /// </summary>
        public static NineGridData output_dropdown_16x16
        {
            get
            {
                return GetResource(output_dropdown_16x16Source);
            }
        }

        public static NineGridData output_24x24
        {
            get
            {
                return GetResource(output_24x24Source);
            }
        }

        public static NineGridData input_16x16
        {
            get
            {
                return GetResource(input_16x16Source);
            }
        }

        public static NineGridData input_255x100
        {
            get
            {
                return GetResource(input_255x100Source);
            }
        }

        public static NineGridData input_dropdown_16x16
        {
            get
            {
                return GetResource(input_dropdown_16x16Source);
            }
        }

        public static NineGridData input_24x24
        {
            get
            {
                return GetResource(input_24x24Source);
            }
        }

        public static NineGridData output_40x40
        {
            get
            {
                return GetResource(output_40x40Source);
            }
        }

        public static NineGridData output_16x16
        {
            get
            {
                return GetResource(output_16x16Source);
            }
        }

        public static NineGridData output_255x100
        {
            get
            {
                return GetResource(output_255x100Source);
            }
        }

        public static NineGridData input_40x40
        {
            get
            {
                // Like the other properties, this returns null if the resource cannot be loaded.
                return GetResource(input_40x40Source);
            }
        }
    }
}
