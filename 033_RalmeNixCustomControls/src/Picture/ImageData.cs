/*
 * Holds the geometry of one displayed image: source path, natural size, shown size, offset, scale
 * and rotation angle. The viewer changes one instance in place and keeps a Clone copy to reset to.
 * These auto-properties raise no change notifications.
 */
using System;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.CustomControls.Picture
{
    public class ImageData : ModelBase, ICloneable
    {
        public string Path { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public double NaturalWidth { get; set; }

        public double NaturalHeight { get; set; }

        public double Ratio { get; set; }

        public double Rotate { get; set; }

        /// <summary>
        /// Copies every property into a new instance, so later changes to either object do not
        /// affect the other.
        /// </summary>
        public object Clone()
        {
            return new ImageData
            {
                Path = this.Path,
                Width = this.Width,
                Height = this.Height,
                Left = this.Left,
                Top = this.Top,
                NaturalWidth = this.NaturalWidth,
                NaturalHeight = this.NaturalHeight,
                Ratio = this.Ratio,
                Rotate = this.Rotate
            };
        }
    }
}
