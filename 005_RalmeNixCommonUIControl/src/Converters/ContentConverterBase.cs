/*
 * Base class for score converters. GetScore finds the evaluate service's configuration for a scene
 * type. It then maps a score id to either the configured display text or a server-loaded image
 * wrapped in a sized Border. When the configuration is empty or nothing matches, the raw score
 * string comes back unchanged.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.PrepareLesson;

namespace RalmeNix.CommonUIControl.Converters
{
    public class ContentConverterBase
    {
        protected object GetScore(string score, string senceType, object parameter, bool bMulti = false)
        {
            var evaluateService = BusinessFactory.GetInstance().GetEvaluateService();

            if (evaluateService.EvaluateItemList == null ||
                evaluateService.EvaluateItemList.evaluateTypeList == null ||
                evaluateService.EvaluateItemList.evaluateTypeList.Count < 1) return score;

            // Only the first module whose evaluateType equals the scene type is used; later
            // matches are ignored.
            var unitSection = evaluateService.EvaluateItemList.evaluateTypeList.Where(o => o.evaluateType == senceType);

            var evaluateModule = unitSection as EvaluateModule[] ?? unitSection.ToArray();
            if (!evaluateModule.Any()) return score;

            var module = evaluateModule.FirstOrDefault();
            if (module != null)
                foreach (var moduleItem in module.evaluateSectionItemList)
                {
                    if (moduleItem.itemId != score)
                        continue;

                    // When isUrl is "0", displayUI is returned as text. Any other value treats
                    // displayUI as a server path or file id to load as an image.
                    if (module.isUrl == "0")
                        return moduleItem.displayUI;

                    var itemUrl = ServerUriService.GetServerUriByRelativePathOrFileId(moduleItem.displayUI, null);
                    var im = new BitmapImage();
                    im.BeginInit();
                    im.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    im.UriSource = new Uri(itemUrl, UriKind.RelativeOrAbsolute);
                    im.EndInit();

                    var targetHeight = 0d;
                    // The parameter doubles as the image height. A missing or non-numeric
                    // parameter, or one below 1 such as "0.5", falls back to 14 when bMulti is
                    // true and to 12 otherwise.
                    if (parameter != null) double.TryParse(parameter.ToString(), out targetHeight);
                    if (targetHeight < 1)
                        targetHeight = bMulti ? 14 : 12;
                    // A new Border and Image are built on each call, because a WPF element can
                    // have only one parent.
                    var border = new Border
                    {
                        Height = targetHeight
                    };
                    var img = new Image
                    {
                        Source = im,
                        Name = "ImgRankScore"
                    };
                    border.Child = img;
                    return border;
                }


            return score;
        }
    }
}
