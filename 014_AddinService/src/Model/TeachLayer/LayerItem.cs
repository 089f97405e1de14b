/*
 * Describes one layer stacked in the teaching view: its kind, z-order, panel, ink strokes, scroll
 * offsets and client size, plus a composite key type for addressing layers. IsNativeMedia is
 * worked out from the panel's resource type each time it is read.
 */
using AddinService.Enum.Resource;
using AddinService.Model.Resource;
using AddinService.Utils;
using System;
using System.Windows.Ink;
using AddinService.Interface.Resource.Panel;

namespace AddinService.Model.TeachLayer
{
    public class LayerItem
    {
        public LayerType LayerType { get; set; }
        public Type Type { get; set; }
        public int LayerZindex { get; set; }
        public IResourcePanelView Layer { get; set; }
        public StrokeCollection Strokes { get; set; }
        public bool IsStrokeChanged { get; set; }
        private double _hOldOffset;
        public double HOldOffset { get { return _hOldOffset; } set { _hOldOffset = value; } }
        private double _hOffset;
        public double HOffset { get { return _hOffset; } set { _hOffset = value; } }

        public double ClientWidth { get; set; }

        public double ClientHeight { get; set; }
        public bool ManualRefresh { get; set; }

        public bool IsNativeMedia
        {
            get
            {
                // A layer with no panel, or whose panel gives no type info, counts as not native.
                // Otherwise only the Ppt, Excel and Word formats give true.
                if (Layer == null) return false;
                var layerRes = Layer.GetResourceTypeInfo();
                if (layerRes == null) return false;
                return layerRes.TypeFile == FormatType.Ppt //Ppt 
                        || layerRes.TypeFile == FormatType.Excel //Excel
                        || layerRes.TypeFile == FormatType.Word;//Word
            }
            // The setter discards the value, so the result always follows the panel's type.
            set
            {

            }
        }
    }

    public class LayerKey
    {
        public string Key { get; set; }

        public String SubKey { get; set; }

        /// <summary>
        /// For example, Key "L1" and SubKey "2" give "L1_2". A null part contributes nothing, so a
        /// null SubKey gives "L1_".
        /// </summary>
        public override string ToString()
        {
            return Key + "_" + SubKey;
        }
    }
}
