/*
 * A pop-up window derived from AiPopWin whose Logout method only closes the window. IsClosePrompt
 * is a settable flag with no behaviour in this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 管理员退出系统前的关闭窗体
    /// </summary>
    public class AiLogoutCloseWindow : AiPopWin
    {
        public AiLogoutCloseWindow()
        {
           
        }

        /// <summary>
        /// 是否关闭窗体前提示
        /// </summary>
        public bool IsClosePrompt { get; set; }

        /// <summary>
        /// 退出系统
        /// </summary>
        public void Logout()
        {

            this.Close();
        }
    }
}
