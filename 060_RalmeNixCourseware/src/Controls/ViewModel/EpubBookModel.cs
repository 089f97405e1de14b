/*
 * Reads an unpacked EPUB folder on disk and turns its container, OPF and NCX files, plus the extra
 * chapter.xml and catalog.xml under META-INF, into a CBookInfo and a page-numbered chapter tree.
 * GetBookInfo() is the entry point. It finds the OPF through container.xml and lets GetNcxUrl fill
 * the title, author, size, cover and book type into the shared bookinfo instance. It then sets
 * localPath to the OPF's folder and lists the HTML pages and images. UrlMerge resolves every
 * relative href against a folder prefix. GetChapterTreeT separately reads chapter.xml and
 * catalog.xml, assigns page numbers and parent ids, and nests the chapters by parent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using RalmeNix.JsonModel.ResourceOperate;

namespace RalmeNix.Courseware.Controls.ViewModel
{
    
    
    
    /// <summary>
    /// One instance keeps state across calls: bookinfo, localPath and epubType are filled by
    /// GetNcxUrl and GetBookInfo(), so GetBookInfo(ncxurl) gives a full result only after both have
    /// run.
    /// </summary>
    public class EpubBookModel
    {
        /// <summary>
        /// Folder, relative to path, against which the NCX and its HTML hrefs are resolved. It
        /// stays "META-INF\\" unless GetBookInfo() finds a '/' in the OPF path, and then only that
        /// path's first segment is kept, so "a/b/content.opf" gives "a\\".
        /// </summary>
        private string localPath = "META-INF\\";
        private CBookInfo bookinfo = new CBookInfo();
        /// <summary>
        /// Book root folder. The constructor makes it end with a backslash so that plain
        /// concatenation with "META-INF\\..." and localPath forms a valid path.
        /// </summary>
        public string path = string.Empty;
        /// <summary>
        /// Both isEncryption and contentkey are set only by GetBookInfo(ncxurl), when
        /// META-INF\Rights.xml exists; contentkey takes the text of /info/contentid.
        /// </summary>
        public bool isEncryption;
        public string contentkey = string.Empty;
        /// <summary>
        /// GetNcxUrl sets "1" when a p2maga meta exists and "3" when a manifest item has id "toc".
        /// The "3" check runs second, so a package with both ends as "3".
        /// </summary>
        public string epubType = "0";//0-课件，1-教材（书目录）,2-电子书,3-2.0教材
       public  EpubBookModel(string bookpath)
        {
           
           // A null path is rejected with a localized message before any file access.
           if (bookpath == null)
            {
               throw new  Exception(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Courseware_ChapterCantEmpty"));
            }
           if (bookpath.Substring(bookpath.Length - 1) != "\\")
            {
                bookpath = bookpath + "\\";
            }
           path = bookpath;
        }
        //nc 获取opf文件路径
        public string GetOpfUrl()
        {
            // The OPF location is the full-path attribute of the first rootfile element. A missing
            // container file or rootfile element makes this throw.
            string url = "META-INF\\container.xml";
            XmlDocument doc = new XmlDocument();
            // With XmlResolver set to null, the parser does not fetch external DTDs or entities
            // named in the package files; every loader in this class does the same.
            doc.XmlResolver = null;
            doc.Load(path+url);

            XmlElement root = doc.DocumentElement;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("x", "urn:oasis:names:tc:opendocument:xmlns:container");        
            return root.SelectSingleNode("/x:container/x:rootfiles/x:rootfile", nsmgr).Attributes["full-path"].Value;
        }

        /// <summary>
        /// Returns the NCX href by following the spine's toc id to the manifest item with that id,
        /// or empty when either is absent. As a side effect it fills bookinfo's metadata, the
        /// teaching-material flag, epubType and the cover path.
        /// </summary>
        public string GetNcxUrl(string opfurl)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path + opfurl);

		    XmlElement root = doc.DocumentElement;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("x", "http://www.idpf.org/2007/opf");

			string ncxurl = string.Empty;
            if (root.SelectSingleNode("/x:package/x:spine", nsmgr) != null
                &&root.SelectSingleNode("/x:package/x:spine", nsmgr).Attributes["toc"]!=null)
            {

                string id = root.SelectSingleNode("/x:package/x:spine", nsmgr).Attributes["toc"].Value;
                if (root.SelectSingleNode("/x:package/x:manifest/x:item[@id='" + id + "']", nsmgr) != null)
                {
                    ncxurl = root.SelectSingleNode("/x:package/x:manifest/x:item[@id='" + id + "']", nsmgr).Attributes["href"].Value;
                }
            }
            // The dc prefix is registered only here, because the spine and manifest lookups above
            // need only the OPF namespace.
            nsmgr.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");
            if (root.SelectSingleNode("/x:package/x:metadata/dc:title", nsmgr) != null)
            {
                bookinfo.title = root.SelectSingleNode("/x:package/x:metadata/dc:title", nsmgr).InnerText;
            }
            if (root.SelectSingleNode("/x:package/x:metadata/dc:creator", nsmgr) != null)
            {
                bookinfo.author = root.SelectSingleNode("/x:package/x:metadata/dc:creator", nsmgr).InnerText;
            }
            // Width and height are kept as the raw content strings and are not parsed.
            if (root.SelectSingleNode("/x:package/x:metadata/x:meta[@name='bookwidth']", nsmgr) != null
                && root.SelectSingleNode("/x:package/x:metadata/x:meta[@name='bookwidth']", nsmgr).Attributes["content"] != null)
            {
                bookinfo.bookWidth = root.SelectSingleNode("/x:package/x:metadata/x:meta[@name='bookwidth']", nsmgr).Attributes["content"].Value;
            }
            if (root.SelectSingleNode("/x:package/x:metadata/x:meta[@name='bookheight']", nsmgr) != null
                && root.SelectSingleNode("/x:package/x:metadata/x:meta[@name='bookheight']", nsmgr).Attributes["content"]!=null)
            {
                bookinfo.bookHeight = root.SelectSingleNode("/x:package/x:metadata/x:meta[@name='bookheight']", nsmgr).Attributes["content"].Value;
            }
            if (root.SelectSingleNode("/x:package/x:metadata/x:meta[@name='p2maga']", nsmgr) != null)//1.0教材标记
            {
                bookinfo.isteachingmaterial = true;//教材
                epubType = "1";
            }
            if (root.SelectSingleNode("/x:package/x:manifest/x:item[@id='toc']", nsmgr) != null) //2.0教材标记
            {
                bookinfo.isteachingmaterial = true;//教材
                epubType = "3";
            }
            // The cover lookup tries four manifest ids in order (cover-image, idcover81108,
            // idcover5168, cover) and keeps the first href found. The middle two strip a
            // "../meta-inf/" prefix with a case-sensitive replace, so "../meta-inf/cover.jpg"
            // becomes "cover.jpg".
            XmlNode iconnode = root.SelectSingleNode("/x:package/x:manifest/x:item[@id='cover-image']", nsmgr);
            if (iconnode != null
                && iconnode.Attributes["href"] != null)
            {
                bookinfo.CoverImg = iconnode.Attributes["href"].Value;
            }
            if (string.IsNullOrEmpty(bookinfo.CoverImg))
            {
                iconnode = root.SelectSingleNode("/x:package/x:manifest/x:item[@id='idcover81108']", nsmgr);
                if (iconnode != null && iconnode.Attributes["href"]!=null)
                {
                    bookinfo.CoverImg = iconnode.Attributes["href"].Value.Replace("../meta-inf/","");
                }
            }
            if (string.IsNullOrEmpty(bookinfo.CoverImg))
            {
                iconnode = root.SelectSingleNode("/x:package/x:manifest/x:item[@id='idcover5168']", nsmgr);
                if (iconnode!=null && iconnode.Attributes["href"]!=null)
                {
                    bookinfo.CoverImg = iconnode.Attributes["href"].Value.Replace("../meta-inf/", "");
                }
            }

            if (string.IsNullOrEmpty(bookinfo.CoverImg))
            {
                iconnode = root.SelectSingleNode("/x:package/x:manifest/x:item[@id='cover']", nsmgr);
                if (iconnode != null && iconnode.Attributes["href"] != null)
                {
                    bookinfo.CoverImg = iconnode.Attributes["href"].Value;
                }
            }
            return ncxurl;
        }

        public CBookInfo GetBookInfo()
        {
            // The order is required: GetNcxUrl must run before GetBookInfo(ncxurl), because it
            // sets isteachingmaterial and epubType, and those decide whether and how the page
            // lists are built.
            string opfurl = GetOpfUrl();
            if (string.IsNullOrEmpty(opfurl)) throw new Exception(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Courseware_EpubResolutionFail"));
            string ncxurl = GetNcxUrl(opfurl);
            if (string.IsNullOrEmpty(ncxurl)) throw new Exception(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Courseware_EpubResolving"));
            // Only an index above 0 counts. An OPF at the root ("content.opf"), or a path starting
            // with "/", keeps the default localPath; "OEBPS/content.opf" gives "OEBPS\\".
            if (opfurl.IndexOf("/") > 0)
            {
                localPath = opfurl.Substring(0, opfurl.IndexOf("/")) + "\\";
            }
			return GetBookInfo(ncxurl);
        }

        /// <summary>
        /// Checks only that the rights file exists; unlike GetBookInfo(ncxurl), it sets neither
        /// isEncryption nor contentkey.
        /// </summary>
        public bool GetIsEncryption()
        {
            string rightsurl = path + "META-INF\\Rights.xml";
            if (System.IO.File.Exists(rightsurl))
            {
                return true;
            }
            return false;
        }

        public CBookInfo GetBookInfo(string ncxurl)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The NCX href is relative to the OPF folder, so localPath must already hold that
            // folder when this loads.
            doc.Load(path + localPath + ncxurl);
            XmlElement root = doc.DocumentElement;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("x", "http://www.daisy.org/z3986/2005/ncx/");
            if (System.IO.File.Exists(path + "META-INF\\Rights.xml"))
            {
                isEncryption = true;
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(path + "META-INF\\Rights.xml");
                contentkey = xdoc.SelectSingleNode("/info/contentid").InnerText;
            }
            // For a book that is not teaching material, htmlfile and imgfile are left as they were
            // (null on a fresh instance), and only the metadata is returned.
            if (bookinfo.isteachingmaterial)//教材
            {
                if (System.IO.File.Exists(path + "META-INF\\chapter.xml"))
                {
                   
                    // Reusing doc here replaces the loaded NCX with chapter.xml, so on this branch
                    // the NCX is not consulted for pages.
                    doc.Load(path + "META-INF\\chapter.xml");
                    XmlNodeList xnl = doc.SelectNodes("/chaplist/chap");
                    XmlNodeList xnl1 = null;
                    string[] htmllist = new string[xnl.Count];
                    List<string> imglist = new List<string>();

                    // Each chap's src becomes a page HTML path and each child's src an image path,
                    // both resolved under "META-INF/", or under "EPUB/" for type "3". imgfile is
                    // therefore one flat list in chapter order.
                    string domainriht = "META-INF/";
                    if (epubType == "3")
                        domainriht = "EPUB/";
                    for (int i = 0; i < xnl.Count; i++)
                    {
                        htmllist[i] = UrlMerge(domainriht, xnl[i].Attributes["src"].Value);
                        xnl1 = xnl[i].ChildNodes;
                        foreach (XmlNode i1 in xnl1)
                        {
                            imglist.Add(UrlMerge(domainriht, i1.Attributes["src"].Value));
                        }
                    }

                    bookinfo.htmlfile = htmllist;

                    bookinfo.imgfile = imglist.ToArray();
                }
                else
                {

                    // This path matches only top-level navPoints, so nested entries are not
                    // listed.
                    XmlNodeList xnl = doc.SelectNodes("/x:ncx/x:navMap/x:navPoint/x:content", nsmgr);
                    string[] htmllist = new string[xnl.Count];
                    for (int i = 0; i < xnl.Count; i++)
                    {
                        htmllist[i] = xnl[i].Attributes["src"].Value;
                    }
                    bookinfo.htmlfile = htmllist;
                    // GetImgList must run before the merge loop below: it prepends path +
                    // localPath itself, so it needs the hrefs still relative to the OPF folder.
                    // For type "3", imgfile is left unchanged.
                    if (epubType != "3")
                        bookinfo.imgfile = GetImgList(bookinfo.htmlfile);

                    for (int j = 0; j < bookinfo.htmlfile.Length; j++)
                    {
                        // Makes each href root-relative with forward slashes; for example,
                        // localPath "OEBPS\\" and "Text/ch1.html" give "OEBPS/Text/ch1.html".
                        bookinfo.htmlfile[j] = UrlMerge(localPath.Replace("\\", "/"), bookinfo.htmlfile[j]);
                    }
                }
            }
               return bookinfo;

        }

        /// <summary>
        /// Builds the flat chapter list from catalog.xml and uses chapter.xml only for the number
        /// of pages in each chapter. It throws if either file is missing or a title lacks a numeric
        /// level.
        /// </summary>
        public Chapter[] GetChapter()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path + "META-INF\\chapter.xml");
            XmlNodeList xnl = doc.SelectNodes("/chaplist/chap");
           
            #region 章节计算
            // One array per chap, sized by that chap's child count. Only the lengths are read
            // later, as page counts per chapter.
            List<object> pageslist = new List<object>();
            for (int i = 0; i < xnl.Count; i++)
            {
                string[] strlist = new string[xnl[i].ChildNodes.Count];
                pageslist.Add(strlist);
            }
            #endregion
            XmlDocument doc1 = new XmlDocument();
            doc1.XmlResolver = null;
            doc1.Load(path + "META-INF\\catalog.xml");

            XmlNodeList xnl1 = doc1.SelectNodes("/titlelist/title");

            Chapter[] chaparray = new Chapter[xnl1.Count];
            int j = 0;
            for (int i = 0; i < xnl1.Count; i++)
            {
                Chapter chaparr = new Chapter();
                chaparr.title = xnl1[i].InnerText;
                chaparr.level = int.Parse(xnl1[i].Attributes["level"].Value);

                string url1 = "META-INF/";
                chaparr.src = UrlMerge(url1, xnl1[i].Attributes["src"].Value);
                #region 计算页码
                int pageindex = 0;
                // An explicit order attribute wins; a non-numeric order leaves the page at 0.
                if (xnl1[i].Attributes["order"] != null)
                {
	                int.TryParse(xnl1[i].Attributes["order"].Value,out pageindex);
                }
                else
                {
                    // Without an order attribute, the page is read from the src file name. The
                    // text after the last '/' has "chap" and ".html" removed and is split on '#',
                    // so "chap3.html#2" gives "3#2": chapter 3, page 2. Without a '#', indexnum
                    // stays 0.
                    string chapname = chaparr.src.Substring(chaparr.src.LastIndexOf('/') + 1, chaparr.src.Length - chaparr.src.LastIndexOf('/') - 1).Replace("chap", "").Replace(".html", "");
                    int chapnum = 1;
                    int indexnum = 0;
	                 
                    string[] chapstr = chapname.Split('#');
                    if (chapstr.Count() > 1)
                    {
                        indexnum= int.Parse(chapstr[0]);
                        chapnum = int.Parse(chapstr[1]);
                    }
                    // Adds the page counts of the chapters before indexnum, then adds chapnum.
                    // With counts 4, 5 and 6 and "3#2", this gives 4+5+2 = 11. An indexnum of 0
                    // gives chapnum (1), an empty chapter list leaves 0, and an indexnum beyond
                    // the count gives the sum of all pages.
                    for (int p = 1; p <= pageslist.Count;p++)
                    {
                        if (indexnum == 0)
                        {
                            pageindex += chapnum;
                            break;
                        }
                        if (p != indexnum)
                        {
                            pageindex += ((string[])(pageslist[p-1])).Length;
                        }
                        else
                        {
                            pageindex += chapnum;
                            break;
                        }
                    }
                }
                chaparr.pageindex = pageindex;
                #endregion
                j++;
                // Ids are 1-based positions, which leaves 0 free to mean "no parent".
                chaparr.id = j;
                chaparray[i] = chaparr;
            }
            // Parents are assigned only after every chapter exists, because FindPID reads earlier
            // entries of the whole array.
            for (int i = 0; i < chaparray.Length; i++)
            {
                chaparray[i].pid = this.FindPID(i, chaparray);
            }
            return chaparray;
        }
        /// <summary>
        /// 获取最终课件应用的格式目录
        /// </summary>
        /// <returns></returns>
        public Teachmaterialcatalog[] GetChapterTreeT()
        {
            // Top-level entries are the chapters whose pid is 0.
            return GetChapterChildrenT(0, GetChapter());
        }
     
        /// <summary>
        /// 获取文件中包含的图片列表
        /// </summary>
        /// <param name="htmlfiles">文档HTML路径数组</param>
        /// <returns>HTML中包含的图片地址数组</returns>
        private string[] GetImgList(string[] htmlfiles)
        {
            List<string> imglist = new List<string>();
            foreach (string i in htmlfiles)
            {
                string[] strimglist = GetImgList(i);
                foreach (string j in strimglist)
                {
                    imglist.Add(j);
                }
            }
            return imglist.ToArray();
        }

        /// <summary>
        /// 获取包含的图片：img标签，并得到路径
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private string[] GetImgList(string url)
        {
            // The HTML is read from path + localPath + url, so url must still be relative to the
            // OPF folder.
            string sReadContent = OpenText(path + localPath + url);
            //定义进行正则表达式匹配的正则表达式的样式
            //对要匹配的字符串的规则进行定义
            string patten = @"<img[^>]*src\s*=\s*['""]([\w/\-\.]*)['""][^>]*";
            Regex regex = new Regex(patten, RegexOptions.IgnoreCase);
            //获取查找到字符的集合   
            MatchCollection matchCollection = regex.Matches(sReadContent);
            string[] imglist = new string[matchCollection.Count];
            //遍历集合中存储查找到的字符   
            int i = 0;
            foreach (Match match in matchCollection)
            {
                string strValue = match.Value;
                strValue = match.Groups[1].Value;
                // Each src is resolved relative to the HTML file's own folder.
                imglist[i] = MakeImgUrl(url, strValue);
                i++;
            }

            return imglist;
        }

        private string OpenText(string filename)
        {
            StreamReader sReader;
            sReader = File.OpenText(filename);
            StringBuilder sb = new StringBuilder();
            string line;
            // Lines are joined without separators, so an img tag split across lines still appears
            // as one string to the regex.
            while ((line = sReader.ReadLine()) != null)
            {
                sb.Append(line);
            }
            sReader.Close();
            return sb.ToString();
        }

        //拼图片路径
        private string MakeImgUrl(string htmlurl, string imgurl)
        {
            // The local localPath shadows the field. Merging it with htmlurl gives the HTML's
            // root-relative path, and the second merge applies imgurl to that path's folder:
            // "OEBPS/", "Text/ch1.html" and "../Images/a.png" give "OEBPS/Images/a.png".
            string localPath = this.localPath.Replace("\\", "/");
            string fath = UrlMerge(localPath, htmlurl);
            return UrlMerge(fath, imgurl);
        }

        //URL拼接
        private string UrlMerge(string urla, string urlb)
        {
            // Only urla's part up to its last '/' is used, so a trailing file name is dropped and
            // a urla without '/' contributes nothing. Trace: "OEBPS/Text/ch1.html" with
            // "../Images/a.png" gives fpath "OEBPS/Text/", ".." cuts it to "OEBPS/", "Images"
            // makes "OEBPS/Images/", and the result is "OEBPS/Images/a.png".
            string fpath = urla.Substring(0, urla.LastIndexOf('/') + 1);
            if (urlb.IndexOf('/') < 0) return fpath + urlb;
            string[] ppath = urlb.Substring(0, urlb.LastIndexOf('/')).Split('/');
            foreach (string i in ppath)
            {
                switch (i)
                {
                    case ".":
                        continue;
                    case "":
                        continue;
                    case "..":
                        // ".." drops the last folder of fpath; at the top level it leaves an empty
                        // prefix rather than going above it.
                        if (fpath.EndsWith("/"))
                        {
                            fpath = fpath.Substring(0, fpath.Length - 1);
                        }
                        if (fpath.LastIndexOf('/') == -1)
                        {
                            fpath = string.Empty;
                        }
                        else
                        {
                            fpath = fpath.Substring(0, fpath.LastIndexOf('/')) + "/";
                        }
                        continue;
                    default:
                        break;
                }
                fpath = fpath + i + "/";
            }
            // Appends urlb's file-name part, including any '#' fragment after it.
            return fpath + urlb.Substring(urlb.LastIndexOf('/')+1, urlb.Length - urlb.LastIndexOf('/')-1);
        }

        /// <summary>
        /// Scans back from index for the nearest earlier chapter one level higher and returns its
        /// id (i + 1), or 0 when there is none. Levels 1, 2, 2, 1, 2 give pids 0, 1, 1, 0, 4.
        /// </summary>
        private int FindPID(int index, Chapter[] all)
        {
            Chapter cur = all[index];
            for (int i = index; i >= 0; i--)
            {
                if (cur.level - 1 == all[i].level)
                {
                    if (cur != all[i])
                    {
                        return i + 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Recursion ends because a pid always points to an earlier chapter with a smaller id. Each
        /// call scans the whole array for matching pids.
        /// </summary>
        private Teachmaterialcatalog[] GetChapterChildrenT(int id, Chapter[] all)
        {
            List<Teachmaterialcatalog> charr = new List<Teachmaterialcatalog>();
            Chapter[] temp = all.Where(o => o.pid == id).ToArray();
            for (int i = 0; i < temp.Length; i++)
            {
                Teachmaterialcatalog chaparr = new Teachmaterialcatalog();
                chaparr.catalogname = temp[i].title;
                chaparr.description = string.Empty;
                chaparr.pagenum = temp[i].pageindex;
                chaparr.childteachmaterialcataloglist = GetChapterChildrenT(temp[i].id, all);
                charr.Add(chaparr);
            }

            return charr.ToArray();
        }

    }

    /// <summary>
    /// Filled by GetNcxUrl and GetBookInfo; htmlfile and imgfile hold root-relative paths with
    /// forward slashes.
    /// </summary>
    public class CBookInfo
    {
        public string title { get; set; }
        public string author { get; set; }
        public string bookWidth { get; set; }
        public string bookHeight { get; set; }
        public string[] htmlfile { get; set; }
        public string[] imgfile { get; set; }
        public bool isteachingmaterial { get; set; }
        public string CoverImg { get; set; }
    }
    /// <summary>
    /// id is the 1-based position in catalog order, pid is the parent's id or 0, and pageindex is
    /// computed in GetChapter.
    /// </summary>
    public class Chapter
    {
        public string title { get; set; }
        public int level { get; set; }
        public string src { get; set; }
        public int id { get; set; }
        public int pid { get; set; }
        public Chapter[] children { get; set; }
        public int pageindex { get; set; }
    }
}
