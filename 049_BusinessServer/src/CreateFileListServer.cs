/*
 * Builds a tree of a folder's files and subfolders with sizes and hashes, saves that tree as an
 * XML manifest, and loads such a manifest back into the same tree. GetDirInfor walks the disk
 * recursively, taking each file's hash from FileUtils and deriving each folder's hash from the
 * concatenated hashes of its children. CreateFileList writes a DirRoot as a root "dir" element
 * that carries the version, and OutputDirInfor nests "file" and "dir" elements beneath it.
 * ReadFileList and ReadDirInfor rebuild DirRoot and DirInfor objects from those elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MelroRex.LaunchUtils;
using BusinessModel;

using System.Xml;

using System.Security.Cryptography;

namespace BusinessServer
{
    public class CreateFileListServer
    {
        public static DirInfor GetDirInfor(String folderPath)
        {
            DirInfor dirInfor = new DirInfor();

            // Child hashes are appended in the order Directory.GetFileSystemEntries lists them, so
            // the folder hash depends on that order as well as on the file contents.
            String hash = "";
            // Returning null here lets the recursive call further down drop a subfolder that has
            // disappeared, instead of failing the whole walk.
            if (String.IsNullOrEmpty(folderPath) || !Directory.Exists(folderPath))
            {
                Log.Write(Log.LogType.Warn, folderPath, "产生xml时传入了非法路径");
                return null;
            }
            dirInfor.dirName = Path.GetFileName(folderPath);

            string[] fileInforStrings = Directory.GetFileSystemEntries(folderPath);
            foreach (String file in fileInforStrings)
            {
                // Any entry that is not an existing file is treated as a directory. An entry
                // deleted between listing and this check takes that branch, gets null back and is
                // skipped.
                if (File.Exists(file))
                {
                    FileInfor fileInfor = new FileInfor();
                    fileInfor.fileName = Path.GetFileName(file);
                    fileInfor.fileSize = FileUtils.GetFileSize(file);
                    dirInfor.dirSize += fileInfor.fileSize;
                    fileInfor.fileHash = FileUtils.GetMd5HashFromFile(file);
                    hash += fileInfor.fileHash;
                    dirInfor.FileInfors.Add(fileInfor);
                }
                else
                {

                    DirectoryInfo dir = new DirectoryInfo(file);
                    // Subfolder sizes roll up, so dirSize is the total number of bytes beneath the
                    // folder. For example, a 10-byte file plus a subfolder holding a 5-byte file
                    // gives 15.
                    DirInfor newDirInfo = GetDirInfor(folderPath+"\\"+ dir.Name);
                    if(newDirInfo != null)
                    {
                        dirInfor.DirInfors.Add(newDirInfo);
                        hash += newDirInfo.dirHash;
                        dirInfor.dirSize += newDirInfo.dirSize;
                    }
                }
            }
            dirInfor.dirHash = FileUtils.HashStringBySha1(hash);

            return dirInfor;
        }

        /// <summary>
        /// dirRoot.dirInfors must be non-null. Only the root element receives the version
        /// attribute.
        /// </summary>
        public static void  CreateFileList(string filePath, DirRoot dirRoot)
        {   
            XmlDocument doc = new XmlDocument();

            XmlElement infors = doc.CreateElement("dir");
            infors.SetAttribute(Infor.name.ToString(), dirRoot.dirInfors.dirName);
            infors.SetAttribute(Infor.hash.ToString(), dirRoot.dirInfors.dirHash);
            infors.SetAttribute(Infor.size.ToString(), dirRoot.dirInfors.dirSize.ToString());
            infors.SetAttribute(Infor.version.ToString(), dirRoot.Version);

            doc.AppendChild(infors);
            // The root element is attached to the document before the recursion adds its children.
            OutputDirInfor(doc, dirRoot.dirInfors, infors);

            try
            {
                if (File.Exists(filePath))
                {
                    // An existing manifest is removed before saving. Failures in deleting or
                    // saving are only logged, so the caller gets no sign that the file was not
                    // written.
                    FileUtils.DeleteFile(filePath);
                }
                doc.Save(filePath);
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Warn, e.Message, "xml文件保存异常");
            }
        }

        public static DirRoot ReadFileList(string filePath)
        {
            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return null;
            }

            DirRoot dirRoot = new DirRoot();
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities. Malformed XML
            // still throws from Load, whereas a missing file returns null.
            doc.XmlResolver = null;
            doc.Load(filePath);

            XmlElement root = doc.DocumentElement;
            if(root == null)
            {
                return null;
            }
            // Only the lowercase "version" attribute is read here; the writer names attributes
            // with Infor.version.ToString(), so both must spell the same text for a saved manifest
            // to load back its version.
            dirRoot.Version = root.GetAttribute("version");

            dirRoot.dirInfors = ReadDirInfor(root);
            return dirRoot;
        }

        private static void OutputDirInfor(XmlDocument doc, DirInfor dirInfor, XmlNode pntXmlNode)
        {

            // File elements are written before dir elements within each parent. The reader accepts
            // them in any order.
            if(dirInfor.FileInfors != null && dirInfor.FileInfors.Any())
            {
                foreach (var file in dirInfor.FileInfors)
                {
                    XmlElement xmlFile = null;
                    xmlFile = doc.CreateElement("file");
                    xmlFile.SetAttribute(Infor.name.ToString(), file.fileName);
                    xmlFile.SetAttribute(Infor.hash.ToString(), file.fileHash);
                    xmlFile.SetAttribute(Infor.size.ToString(), file.fileSize.ToString());
                    pntXmlNode.AppendChild(xmlFile);
                }
            }

            if(dirInfor.DirInfors != null && dirInfor.DirInfors.Any())
            {   
                foreach (var nextdirInfo in dirInfor.DirInfors)
                {
                    XmlElement dirInfors = doc.CreateElement("dir");
                    dirInfors.SetAttribute(Infor.name.ToString(), nextdirInfo.dirName);
                    dirInfors.SetAttribute(Infor.hash.ToString(), nextdirInfo.dirHash);
                    dirInfors.SetAttribute(Infor.size.ToString(), nextdirInfo.dirSize.ToString());

                    pntXmlNode.AppendChild(dirInfors);
                    // The recursion runs after the element is appended, so the XML nesting mirrors
                    // the folder nesting.
                    OutputDirInfor(doc, nextdirInfo, dirInfors);
                }
            }

        }

        private static DirInfor ReadDirInfor(XmlElement elem)
        {
            DirInfor dirInfor = new DirInfor();

            dirInfor.dirName = elem.GetAttribute("name");
            dirInfor.dirHash = elem.GetAttribute("hash");
            string size = elem.GetAttribute("size");
            // A dir element without a size keeps the default dirSize. File sizes below are
            // converted with no such check.
            if(!String.IsNullOrEmpty(size))
            {
                dirInfor.dirSize = Convert.ToInt64(size);
            }

            // Only child nodes named "file" or "dir" are used, so text, comments and elements with
            // other names are ignored.
            System.Collections.IEnumerator ienum = elem.GetEnumerator();
            while(ienum.MoveNext())
            {
                XmlNode item = (XmlNode)ienum.Current;

                if(item.Name == "file")
                {
                    FileInfor fileInfor = new FileInfor();
                    fileInfor.fileName = ((XmlElement)item).GetAttribute("name");
                    fileInfor.fileHash = ((XmlElement)item).GetAttribute("hash");
                    fileInfor.fileSize = Convert.ToInt64(((XmlElement)item).GetAttribute("size"));

                    dirInfor.FileInfors.Add(fileInfor);
                }
                else if(item.Name == "dir")
                {
                    DirInfor newDirInfor = ReadDirInfor((XmlElement)item);
                    if(newDirInfor != null)
                    {
                        dirInfor.DirInfors.Add(newDirInfor);
                    }
                }
            }

            return dirInfor;

        }
    }

}
