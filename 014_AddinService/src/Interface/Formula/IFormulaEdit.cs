namespace AddinService.Interface.Formula
{
    /// <summary>
    /// 公式类型
    /// </summary>
    public enum FormulaType
    {
        /// <summary>
        /// 科学文字
        /// </summary>
        ScienceWord,
        /// <summary>
        /// mathType
        /// </summary>
        MathType,
        /// <summary>
        /// laTeXformula
        /// </summary>
        LaText,
        /// <summary>
        /// 空
        /// </summary>
        None,
        Formula2007,
        GIF,
        Normal,
        Sing,
        SingleImg,
        SingleTxt,
    }
    /// <summary>
    /// 公式编辑接口
    /// </summary>
    public interface IFormulaEdit
    {
        /// <summary>
        /// 新建公式编辑器
        /// </summary>
        /// <param name="type">公式类型</param>
        /// <returns>新建成功或失败</returns>
        bool New(FormulaType type);

        /// <summary>
        /// 加载公式(二进制数据)
        /// </summary>
        /// <param name="data">二进制数据</param>
        /// <returns>加载成功或失败</returns>
        bool LoadData(string data);

        /// <summary>
        /// 加载公式文件
        /// </summary>
        /// <param name="fileSrc">公式文件路径</param>
        /// <param name="type">公式类型</param>
        /// <returns>加载成功或失败</returns>
        bool LoadFile(string fileSrc, FormulaType type);

        /// <summary>
        /// 获取公式二进制数据
        /// </summary>
        /// <returns>公式二进制数据</returns>
        string GetFormulaData();

        /// <summary>
        /// Variant of GetFormulaData that returns fixed-up content.
        /// </summary>
        string GetFormulaDataContentFix();

        /// <summary>
        /// 获取公式数据源url
        /// </summary>
        /// <returns>公式数据源url</returns>
        string GetFormulaDataSrc();

        /// <summary>
        /// 获取公式图片
        /// </summary>
        /// <returns></returns>
        string GetFormulaImage();

        /// <summary>
        /// 检查编辑器是否被修改
        /// </summary>
        /// <returns></returns>
        bool IsModify { get; }

        /// <summary>
        /// 释放公式编辑器资源
        /// </summary>
        void Dispose();

        /// <summary>
        /// 设置编辑公式时后台截图
        /// </summary>
        void CaptureImage(bool needCapture);

        /// <summary>
        /// Reverses CaptureImage.
        /// </summary>
        void UnCaptureImage();
    }
}
