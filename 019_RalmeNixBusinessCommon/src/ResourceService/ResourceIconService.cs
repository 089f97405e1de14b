/*
 * Maps resource kinds to what the UI shows for them: drag cursors as pack URIs into the
 * RalmeNix.UIResources assembly, icon file paths under the application path, and IconTypes enum
 * values. Callers pass either a bare extension or a sub-content type plus an extension.
 * ResourceTypeService turns these into a HotType and a FormatType, and GetCurPath picks the .cur
 * name from them. The SetCurPathFromType overloads then load that cursor from application
 * resources and install it as Mouse.OverrideCursor. The public cursor methods catch and log
 * exceptions instead of throwing them.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;

namespace RalmeNix.BusinessCommon.ResourceService
{
	internal partial class ResourceIconService : IResourceIconService
	{
		/// <summary>
		/// Builds a relative WPF pack URI that names a .cur file in the Cursor folder of the
		/// RalmeNix.UIResources assembly. formatType is read only when hotType is Resource, and
		/// every other hot type picks its cursor on its own. For example, (Resource, Pdf) gives
		/// ".../Cursor/PDF.cur", while (Vote, Pdf) gives ".../Cursor/Vote.cur". Unlisted values
		/// fall to Default.cur, so the result always names a file.
		/// </summary>
		private string GetCurPath(HotType hotType, FormatType formatType)
		{
			string text = "/RalmeNix.UIResources;component/Resources/Cursor/";
			switch (hotType)
			{
			case HotType.Vote:
				text += "Vote.cur";
				break;
			case HotType.Preview:
				text += "Preview.cur";
				break;
			case HotType.TeachPlan:
				text += "TeachPlan.cur";
				break;
			case HotType.PptCourseware:
				text += "PptCourseware.cur";
				break;
			case HotType.Epub2Courseware:
				text += "Epub2Courseware.cur";
				break;
			case HotType.Epub3Courseware:
				text += "Epub3Courseware.cur";
				break;
			case HotType.CustomerCourseware:
				text += "CustomerCourseware.cur";
				break;
			case HotType.TestPaper:
				// TestPaper has no cursor of its own name and reuses Paper.cur.
				text += "Paper.cur";
				break;
			case HotType.Discuss:
				text += "Discuss.cur";
				break;
			case HotType.MindMap:
				text += "MindMap.cur";
				break;
			case HotType.Geometry:
				text += "Geometry.cur";
				break;
			case HotType.Formula:
				text += "Formula.cur";
				break;
			case HotType.MicroCourse:
				text += "MicroCourse.cur";
				break;
			case HotType.Resource:
				switch (formatType)
				{
				// MP3 and WMA are both Audio and share one audio cursor.
				case FormatType.MP3:
					text += "Audio.cur";
					break;
				case FormatType.Text:
					text += "Text.cur";
					break;
				case FormatType.Swf:
					text += "Flash.cur";
					break;
				case FormatType.HTML5:
					text += "HTML5.cur";
					break;
				case FormatType.DOC:
					text += "Word.cur";
					break;
				case FormatType.Picture:
					text += "Image.cur";
					break;
				case FormatType.Ppt:
					text += "PPT.cur";
					break;
				case FormatType.Video:
					text += "Video.cur";
					break;
				case FormatType.XLS:
					text += "Excel.cur";
					break;
				case FormatType.PACKAGE:
					text += "Zip.cur";
					break;
				case FormatType.Pdf:
					text += "PDF.cur";
					break;
				// Formats with no cursor listed here fall to Default.cur. This includes PAPER360
				// and the mind-map formats, which do have icons in GetImageIconByFormateType.
				default:
					text += "Default.cur";
					break;
				}
				break;
			case HotType.GameExercise:
				text += "GameExercise.cur";
				break;
			case HotType.OnlineResx:
				text += "OnlineResx.cur";
				break;
			default:
				text += "Default.cur";
				break;
			}
			return text;
		}

		/// <summary>
		/// The hot type is fixed to Resource here, so only the extension matters. The extension is
		/// lower-cased first, so "PDF" and "pdf" reach ResourceTypeService the same way. A null or
		/// empty name skips the lookup and leaves FormatType.None.
		/// </summary>
		private string GetCurPathFromType(string formatName)
		{
			FormatType formatType = FormatType.None;
			if (!string.IsNullOrEmpty(formatName))
			{
				formatType = new ResourceTypeService().GetFormatTypeByExt(formatName.ToLower());
			}
			return this.GetCurPath(HotType.Resource, formatType);
		}

		/// <summary>
		/// Resolves the hot type from subContentType first. It looks up the extension only when
		/// that type is Resource, because GetCurPath ignores the format otherwise. An exception
		/// from either lookup is logged, and the method returns an empty string instead of a path.
		/// </summary>
		public string GetCurPathFromType(string subContentType, string formatName)
		{
			try
			{
				HotType hotType = new ResourceTypeService().GetHotTypeBySubContentType(subContentType);
				FormatType formatType = FormatType.None;
				if (hotType == HotType.Resource && !string.IsNullOrEmpty(formatName))
				{
					formatType = new ResourceTypeService().GetFormatTypeByExt(formatName.ToLower());
				}
				return this.GetCurPath(hotType, formatType);
			}
			catch (Exception ex)
			{
				Log.Write(Log.LogType.Error, "设置光标异常！" + ex.Message, "SetCurPathFromType", "ResourceTypeManager.cs");
			}
			return "";
		}

		public void SetCurPathFromType(string formatName)
		{
			try
			{
				// GetResourceStream resolves the pack URI against the application's resources, and
				// a null result leaves the current cursor untouched. Mouse.OverrideCursor applies
				// to the whole application until it is set back to null, which nothing in this
				// class does.
				StreamResourceInfo resourceStream = Application.GetResourceStream(new Uri(this.GetCurPathFromType(formatName), UriKind.Relative));
				if (resourceStream != null)
				{
					Mouse.OverrideCursor = new Cursor(resourceStream.Stream);
				}
			}
			catch (Exception ex)
			{
				// Any failure while loading or building the cursor is logged, and the previous
				// override stays in place.
				Log.Write(Log.LogType.Error, "设置光标异常！" + ex.Message, "SetCurPathFromType", "ResourceTypeManager.cs");
			}
		}

		public void SetCurPathFromType(string subContentType, string formatName)
		{
			try
			{
				// Follows the same flow as the one-argument overload, but here the cursor may come
				// from any hot type, not only Resource.
				StreamResourceInfo resourceStream = Application.GetResourceStream(new Uri(this.GetCurPathFromType(subContentType, formatName), UriKind.Relative));
				if (resourceStream != null)
				{
					Mouse.OverrideCursor = new Cursor(resourceStream.Stream);
				}
			}
			catch (Exception ex)
			{
				Log.Write(Log.LogType.Error, "设置光标异常！" + ex.Message, "SetCurPathFromType", "ResourceTypeManager.cs");
			}
		}

		public string GetImageIconByFormateType(FormatType fileType)
		{
			// Unlike the cursor map, this builds a file path from SystemConstValue.CURRENT_PATH
			// rather than a pack URI.
			string text = SystemConstValue.CURRENT_PATH + "/Resources/Icons/ico/";
			switch (fileType)
			{
			case FormatType.MP3:
				text += "Audio.ico";
				break;
			case FormatType.Text:
				text += "Text.ico";
				break;
			case FormatType.Swf:
				text += "Flash.ico";
				break;
			case FormatType.HTML5:
				text += "HTML5.ico";
				break;
			case FormatType.DOC:
				text += "Word.ico";
				break;
			case FormatType.Picture:
				text += "Image.ico";
				break;
			case FormatType.Ppt:
				text += "PPT.ico";
				break;
			case FormatType.PAPER360:
				text += "Paper.ico";
				break;
			case FormatType.Video:
				text += "Video.ico";
				break;
			case FormatType.XLS:
				text += "Excel.ico";
				break;
			case FormatType.PACKAGE:
				text += "Zip.ico";
				break;
			case FormatType.ENCRYPTRESX:
				text += "EncryptResx.ico";
				break;
			case FormatType.GEOMETRY:
				text += "Geometry.ico";
				break;
			case FormatType.Pdf:
				text += "PDF.ico";
				break;
			// Five mind-map related formats share one icon.
			case FormatType.MindMap:
			case FormatType.ZT:
			case FormatType.MMR:
			case FormatType.MMF:
			case FormatType.GSZ:
				text += "MindMap.ico";
				break;
			default:
				text += "Default.ico";
				break;
			}
			// Backslashes in the base path become forward slashes. For example, a base of C:\App
			// with Pdf yields C:/App/Resources/Icons/ico/PDF.ico.
			text = text.Replace("\\", "/");
			return text;
		}

		/// <summary>
		/// The image of a format is its icon file, whatever the environment (no caller asks for another).
		/// </summary>
		public string GetImageByFormateType(FormatType fileType, AddinService.Enum.ResourcePlayer.ResourceEnvironment environment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter)
		{
			return GetImageIconByFormateType(fileType);
		}

		/// <summary>
		/// Returns an IconTypes value, not a path. The hot type decides first, and only Resource
		/// consults formatType. Several inputs converge: Interaction and Discuss both give
		/// IMDiscussionDetail, the OnlineResx hot type and the ONLINERESX format give onlineresx32,
		/// and the MindMap hot type and the XMIND format give mindmap32. Anything unlisted, at
		/// either level, gives CoursewareResx.
		/// </summary>
		public IconTypes GetIconPathForCS(HotType hotType, FormatType formatType)
		{
			IconTypes result;
			switch (hotType)
			{
			case HotType.Interaction:
				result = IconTypes.IMDiscussionDetail;
				break;
			case HotType.OnlineResx:
				result = IconTypes.onlineresx32;
				break;
			case HotType.TestPaper:
				result = IconTypes.paper32;
				break;
			case HotType.Questions:
				result = IconTypes.AiCloudQuestionDetail;
				break;
			case HotType.Vote:
				result = IconTypes.vote32;
				break;
			case HotType.Preview:
				result = IconTypes.Preview32;
				break;
			case HotType.Formula:
				result = IconTypes.formula32;
				break;
			case HotType.Geometry:
				result = IconTypes.geometry32;
				break;
			case HotType.Epub3Courseware:
				result = IconTypes.epub332;
				break;
			case HotType.Epub2Courseware:
				result = IconTypes.epub232;
				break;
			case HotType.CustomerCourseware:
				result = IconTypes.Customer32;
				break;
			case HotType.PptCourseware:
				result = IconTypes.ppt32;
				break;
			case HotType.TeachPlan:
				result = IconTypes.teaching32;
				break;
			case HotType.Discuss:
				result = IconTypes.IMDiscussionDetail;
				break;
			case HotType.MindMap:
				result = IconTypes.mindmap32;
				break;
			case HotType.GameExercise:
				result = IconTypes.gameExercise32;
				break;
			// The Video hot type gives video32 here, while the Video format under Resource gives
			// movie32.
			case HotType.Video:
				result = IconTypes.video32;
				break;
			case HotType.MicroCourse:
				result = IconTypes.microCourse32;
				break;
			case HotType.Resource:
				switch (formatType)
				{
				case FormatType.MP3:
					result = IconTypes.audio32;
					break;
				case FormatType.Text:
					result = IconTypes.Text32;
					break;
				case FormatType.Swf:
					result = IconTypes.flash32;
					break;
				case FormatType.HTML5:
					result = IconTypes.iconH32x32;
					break;
				case FormatType.DOC:
					result = IconTypes.doc32;
					break;
				case FormatType.Picture:
					result = IconTypes.image32;
					break;
				// Ppt as a plain resource uses ppt302, which differs from the ppt32 used for the
				// PptCourseware hot type.
				case FormatType.Ppt:
					result = IconTypes.ppt302;
					break;
				case FormatType.PAPER360:
					result = IconTypes.exercise32;
					break;
				case FormatType.Video:
					result = IconTypes.movie32;
					break;
				case FormatType.XLS:
					result = IconTypes.xls32;
					break;
				case FormatType.PACKAGE:
					result = IconTypes.zip32;
					break;
				case FormatType.XMIND:
					result = IconTypes.mindmap32;
					break;
				case FormatType.Pdf:
					result = IconTypes.pdf32;
					break;
				case FormatType.ONLINERESX:
					result = IconTypes.onlineresx32;
					break;
				default:
					result = IconTypes.CoursewareResx;
					break;
				}
				break;
			default:
				result = IconTypes.CoursewareResx;
				break;
			}
			return result;
		}
	}
}
