/*
 * Plain data models with no logic beyond their property bodies. Configure carries setup and
 * packaging settings as strings, plus a clear-directory flag and a size. DifferenceFile pairs a
 * file path and FileInfor with a retain-or-remove decision. DirRoot, DirInfor and FileInfor form a
 * recursive tree of directories and files, each entry carrying a name, hash and size.
 * PackageSolutionModel groups the paths and version of one solution.
 */
using System;
using System.Collections.Generic;


namespace BusinessModel
{
    public class Configure
    {
        /// <summary>
        /// 配置打包程序
        /// </summary>
        public string DefultSetupPath { set; get; } //默认程序位置
        public string ProductName { set; get; } //产品完整名字

        public string ModuleName { set; get; } //模块名称

        public string ProgramDirectoryName { set; get; } //程序安装目录名

        public string ExeName { set; get; } //主程序名

        public string UpdateDirectoryName { set; get; } //保存要升级程序的目录

        public string ShortcutName { set; get; } //快捷方式名

        public string ProgramName { set; get; }//启动快捷方式名

        public string ProgramId { set; get; }//程序ID

        public string ProductVersion { set; get; }//程序版本号

        public string PublisProductVersion { set; get; }//发布的产品版本号

        /// <summary>
        /// Initialized to true, so a new Configure reports ClearSteupDir as true until a caller
        /// sets it to false.
        /// </summary>
        private Boolean _clearSteupDir = true; 
        public Boolean ClearSteupDir 
        {
            set { _clearSteupDir = value; }
            get { return _clearSteupDir; }
        } //是否清空目录


        /// <summary>
        /// 配置EXE打包信息
        /// </summary>
        public string ProductPublisher { set; get; } //出版商

        public string BatFileName { set; get; } //运行的批处理文件名

        public string FirewallCheck { set; get; } //防火墙检查

        public string MyActiveXControlRegister { set; get; } //我的控件注册

        public string FlashCheck { set; get; } //Flash控件检查

        public string DsoframerRegister { set; get; } //Dsoframer控件注册 

        public string Flash11eRegister { set; get; } //Flash插件


        /// <summary>
        /// 配置MSI打包信息
        /// </summary>
        public long Size { set; get; } //大小
        
    }

    #region 差异和模块
    /// <summary>
    /// 文件比较
    /// </summary>
    public class DifferenceFile
    {
        public string FilePath { set; get; }   //文件物理路径
        public FileInfor FileInfor { set; get; }
        /// <summary>
        /// Boolean view over DealWith, with no state of its own: true stores Retain and false
        /// stores Remove. Setting it therefore also flips isRemoveCheck, which reads the same
        /// field.
        /// </summary>
        public Boolean isRetainCheck //是否保留
        {
            set
            {
                if(value==true)
                {
                    DealWith = DealWith.Retain;
                }
                else
                {
                    DealWith = DealWith.Remove;
                    
                }
            }
            get
            {
                if (DealWith == DealWith.Retain)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Inverse view of the same DealWith field. The getter tests only for Retain, so any value
        /// other than Retain reads as true here.
        /// </summary>
        public Boolean isRemoveCheck //是否移除
        {
            set
            {
                if (value == true)
                {
                    DealWith = DealWith.Remove;
                }
                else
                {
                    DealWith = DealWith.Retain;

                }
            }
            get
            {
                if (DealWith == DealWith.Retain)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Retain is set explicitly because Remove is the enum's first member and would otherwise
        /// be the default. A new DifferenceFile thus reads isRetainCheck true and isRemoveCheck
        /// false.
        /// </summary>
        private DealWith _dealWith = DealWith.Retain;
        
        public DealWith DealWith    //如何处理
        {
            set { _dealWith = value; }
            get { return _dealWith; }
        }
        /// <summary>
        /// No initializer, so a new instance starts at Add, the enum's first member.
        /// </summary>
        public State State { set; get; }   //文件状态
    }
   
    /// <summary>
    /// 文件索引
    /// </summary>
    public class DirRoot
    {
        public string Version;
        /// <summary>
        /// Single entry point of the index tree; deeper directories are reached through each node's
        /// DirInfors list.
        /// </summary>
        public DirInfor dirInfors;
    }
    
    public class DirInfor
    {
        public string dirName;
        public string dirHash;
        public long dirSize;
        /// <summary>
        /// Both child lists start empty rather than null, so code walking the tree can iterate a
        /// leaf node without a null check.
        /// </summary>
        public List<FileInfor> FileInfors = new List<FileInfor>();
        public List<DirInfor> DirInfors = new List<DirInfor>();
    }

    public class FileInfor : object
    {
        public string fileName;
        public string fileHash;
        public long fileSize;

        /// <summary>
        /// Returns only the file name, for example a name of "a.dll" displays as "a.dll"; the
        /// result is null while fileName is unset.
        /// </summary>
        public override string ToString()
        {
            return fileName;
        }
    }
    public enum DealWith
    {
        /// <summary>
        /// Declared first, so Remove has value 0 and Retain has value 1.
        /// </summary>
        Remove,//覆盖
        Retain,//保留
    }

    public enum Infor
    {
        name, //名字
        size, //大小
        hash, //Hash
        version //版本
    }

    public enum State
    {
        Add,    //文件添加
        Lose    //丢失数据
    }
    #endregion

    /// <summary>
    /// 打包解决方案模型
    /// </summary>
    public class PackageSolutionModel
    {
        /// <summary>
        /// 解决方案名称
        /// </summary>
        public string Name { set; get; }
        /// <summary>
        /// 解决方案标记文件路径
        /// </summary>
        public string SolutionFilePath { set; get; }
        /// <summary>
        /// 执行文件夹路径
        /// </summary>
        public string ReleaseDirPath { set; get; }
        /// <summary>
        /// 配置文件路径
        /// </summary>
        public string ConfigDirPath { set; get; }
        /// <summary>
        /// 产品版本号
        /// </summary>
        public string ProductVersion { set; get; }
        /// <summary>
        /// App.xaml.cs路径
        /// </summary>
        public string AppXamlCsPath { set; get; }
        
    }
}
