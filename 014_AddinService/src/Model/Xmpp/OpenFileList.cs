namespace AddinService.Model.Xmpp
{
  /// <summary>
  /// contentId can be either a book ContentId or a FileId, and contentType has to be read to know
  /// which kind it is. pageNum is a string.
  /// </summary>
  public  class OpenFileList
    {
      /// <summary>
      /// 要打开文件的ID号， 可以是书籍的ContentId也可以是文件的FileId
      /// </summary>
        public string contentId { get; set; }
        /// <summary>
        /// 文件夹名称    
        /// </summary>
        public string contentName { get; set; }

        /// <summary>
        /// 书籍的ContentType或者FileId文件类型
        /// </summary>
        public string contentType { get; set; }
        
        /// <summary>
        /// 书籍或者文件的ftp路径    
        /// </summary>
        public string contentUrl { get; set; }
        /// <summary>
        /// 提示翻到的页面    
        /// </summary>
        public string pageNum { get; set; }
        /// <summary>
        /// 书籍的ContentNo    
        /// </summary>   
        public string versionNum { get; set; }
    }
}
