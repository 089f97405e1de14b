/*
 * A TreeView whose only change is to take its default style from resources keyed by AiTreeView.
 */
using System.Windows;

namespace RalmeNix.UIResources.Controls
{
    public class AiTreeView : System.Windows.Controls.TreeView
    {
        static AiTreeView()
        {
            // DefaultStyleKeyPropertyを使って、スタイルを適用する
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTreeView), new FrameworkPropertyMetadata(typeof(AiTreeView)));
        }
    }
}
