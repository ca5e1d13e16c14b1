using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace valleza.Plugins
{
    /// <summary>
    /// One attribute of a media file's tag: its name (for example "WM/Picture") and its value.
    /// A picture attribute holds the picture's bytes.
    /// </summary>
    public class Tag
    {
        public string Name;
        public object Value;

        public Tag(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Reads the picture attribute "WM/Picture", the one the list view asks for, from a media file
        /// through TagLibSharp: the embedded pictures (ASF WM/Picture, ID3 APIC and the like). Any
        /// other name, and a file with no pictures, give an empty list.
        /// </summary>
        public static ArrayList ReadAll(string file, string name)
        {
            ArrayList result = new ArrayList();
            using (TagLib.File media = TagLib.File.Create(file))
            {
                if (name == "WM/Picture")
                {
                    foreach (TagLib.IPicture picture in media.Tag.Pictures)
                        result.Add(new Tag(name, picture.Data.Data));
                }
            }
            return result;
        }
    }

    /// <summary>
    /// The picture held by a "WM/Picture" Tag.
    /// </summary>
    public class TagPicture
    {
        private readonly byte[] data;

        public TagPicture(Tag tag)
        {
            data = (byte[])tag.Value;
        }

        /// <summary>
        /// The picture as an Image; the stream stays open for the image's lifetime, as GDI+ needs.
        /// </summary>
        public Image PictureImage
        {
            get { return Image.FromStream(new MemoryStream(data)); }
        }
    }
}
