/*
 * Turns a ResourceCenterJoint flag mask into the shared scene state in
 * ContextService.AddInDataCtx, which the resource view models read to decide which resources and
 * tabs are available. AgainQuery merges the sub-content types of every flag in the mask into one
 * list without duplicates, then compares it and the encryption and zip flags with the stored
 * state. It writes the new state only when something differs. UpdateTabPageSet resets the tab
 * visibility flags to their defaults and then turns them on or off from the same mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.BusinessCommon;
using static RalmeNix.ResourceCenter.Service.ContextService;
using RalmeNix.Utils;
using AddinService.Enum.ResourceCenter;

namespace RalmeNix.ResourceCenter.ViewModel
{
    internal class ResourceSceneChangeBiz
    {
        public static void AgainQuery(ResourceCenterJoint resourceCenterJoint)
        {
            // The four capability flags are tested against the whole mask once, then compared with
            // or stored into the shared context below.
            bool isContainsEncrypt = BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.EncrypResource);
            bool isContainsZip = BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.ZipResource);
            bool isContainsPic = BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.CommonImage);
            bool isContainsAudio = BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.AudioResource);
            List<string> resourceCenterJointList=new List<string>();
            
            // Enum.GetValues yields each declared member of ResourceCenterJoint. Each member found
            // in the mask adds its sub-content types from the resource type service.
            foreach (var OneResourceCenterJoint in Enum.GetValues(typeof(ResourceCenterJoint)))
	        {
                if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)OneResourceCenterJoint))
                {
                    foreach (string OneResourceCenterSubContentType in  
                        BusinessFactory.GetInstance().GetResourceTypeService().GetSubContentTypeListByHotType(
                        (ResourceCenterJoint)OneResourceCenterJoint))
                    {
                        // Keeps the list free of duplicates, and first-seen order is kept. For
                        // example, if two selected flags both return "a", "a" is added only once.
                        if (resourceCenterJointList.FirstOrDefault(o=>o.Equals(OneResourceCenterSubContentType))==null)
                        {
                            resourceCenterJointList.Add(OneResourceCenterSubContentType);
                        }
                    }
                }
            }


            // Treats the old and new lists as equal sets: counts must match and each new entry
            // must be in the old list. So {a,b} against {b,a} stays true, and order alone does not
            // trigger an update.
            bool isInCome = true;
            if (RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._subContentList.Count==resourceCenterJointList.Count)
            {
                foreach (string o in resourceCenterJointList)
                {
                    if (RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._subContentList.FirstOrDefault(item=>item.Equals(o))==null)
                    {
                        isInCome= false;
                        break;
                    }
                }
            }
            else
            {
                isInCome =false;
            }

            // A change to the sub-content set or to either the encryption or zip flag rewrites all
            // five context fields together. Otherwise the stored state is left as it is.
            if ((!isInCome) ||
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowEncryp != isContainsEncrypt ||
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowZip != isContainsZip)
            {
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowEncryp = isContainsEncrypt;
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowZip = isContainsZip;
                // The context takes the newly built list instance itself.
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._subContentList = resourceCenterJointList;
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowAudio = isContainsAudio;
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowPic = isContainsPic;
            }

        }

        public static void UpdateTabPageSet(ResourceCenterJoint resourceCenterJoint)
        {
            // Defaults are assigned first so that flags from an earlier scene do not linger. Each
            // mask bit below can only move its flag away from its default.
            RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showTabHeader = true;
            RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._hideMyResourceTabItem = false;
            RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showMaterialTab = false;
            RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showQuestionLibraryTab = false;
            RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showMindMapTab = false;
            RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showGeometryDrawPanelTab = false;
            // Either Question or SearchQuestionLibrary is enough to show the question library tab.
            if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.Question) ||
                BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.SearchQuestionLibrary))
            {
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showQuestionLibraryTab = true;
            }

            if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.HopeMaterial))
            {
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showMaterialTab = true;
            }

            if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.MindMap))
            {
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showMindMapTab = true;
            }

            if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.GeometryDraw))
            {
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showGeometryDrawPanelTab = true;
            }


            // HideTab and HideMine are checked after the tab flags. They switch off the tab header
            // or hide the "my resources" item, whatever other bits are set.
            if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.HideTab))
            {
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._showTabHeader = false;
            }


            if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.HideMine))
            {
                RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._hideMyResourceTabItem = true;
            }


        }

    }
}
