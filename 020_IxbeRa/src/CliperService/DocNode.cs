/*
 * Builds a tree of document regions in which each node can carry a packed mark string holding a
 * paragraph index, a mark value, and start, end and offset positions. The three-argument
 * constructor parses that string once into private fields, which the p-prefixed properties expose.
 * It also keeps the raw text, so GetParMarkTypeByIndex can later read the mark type recorded for
 * any paragraph. Add links a child to its parent, and CompareTo orders nodes by start position
 * with wider ranges first. Bookmark names are created on demand from one Random shared by all
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IxbeRa.CliperService
{
    public class DocNode : IComparable<DocNode>
    {
        /// <summary>
        /// Stays empty until pBookMarkName is first read, then keeps the generated name for the
        /// life of the node.
        /// </summary>
        private string BookMarkName;//书签name

        private int dStartPoint;//对应父级数据再该段落的其实位置
        private int EndPoint;//表示末尾字符串要删除的开始位置
        private int FirstParIndex;//末尾位置
        private string MarkValue;//Value标记位置
        private Guid NodeGuid;
        private int StartPoint;//1为标记位置开始，2为TagShowDoc开始，4为引用数据开始
        /// <summary>
        /// Raw mark string as passed to the constructor, or empty when none was given;
        /// GetParMarkTypeByIndex scans it for entries of paragraphs other than the first.
        /// </summary>
        private string string_0;//标记数据
        private string TagDocValue;//结束点,以上为上一次代码的解析数据
        public string Text
        {
            get;
            set;
        }
        private NodeType Type;//1为标记位置开始，2为TagShowDoc开始，4为引用数据开始
        public List<DocNode> ChildNodes
        {
            get;
            set;
        }

        public DocNode Parent
        {
            get;
            set;
        }

        /// <summary>
        ///构造函数
        /// </summary>
        /// <param name="NodeName"></param>
        public DocNode(String NodeName, NodeType type)
            : this(NodeName, "", type)
        {
        }

        /// <summary>
        /// The mark string is parsed only when it is non-empty, and fields it cannot fill stay at
        /// -1 or empty; int.Parse throws OverflowException if a digit run exceeds the int range.
        /// </summary>
        public DocNode(String NodeName, String string_1, NodeType type)
        {
            ChildNodes = new List<DocNode>();
            NodeGuid = Guid.NewGuid();
            Type = NodeType.UnKnown;
            FirstParIndex = -1;
            StartPoint = -1;
            dStartPoint = -1;
            EndPoint = -1;
            MarkValue = "";
            TagDocValue = "";
            string_0 = "";
            QueType = QueType.Unkown;
            BookMarkName = "";
            Text = NodeName;
            Type = type;

            //约定，如果是父节点，则后继节点EndPoint就可以对其截取
            if (Type == NodeType.E_0根结点)
            {
                // The start stays at -1, so with this end a root sorts ahead of any node whose
                // start is zero or more, and any child end below 1000000 falls inside it.
                EndPoint = 1000000;
            }
            if (!String.IsNullOrEmpty(string_1))
            {
                string_0 = string_1;

                // Anchored at the start, so it reads the first entry:
                // "p3_N_1_@Vx@V_@S5@S_@E9@E_@D0@D" gives paragraph 3, mark value x, start 5 and
                // offset 0, and Text gains the suffix "_x". The numbers must be plain digits, so a
                // negative one leaves these fields unset.
                Match Result = Regex.Match(string_1, @"^p(?<par>\d+)_[NQS]_\d+_@V(?<MarkValue>[^@]*)@V_@S(?<StartPoint>\d+)@S_@E(?<EndPoint>\d+)@E_@D(?<dStart>\d+)@D");
                if (Result.Success)
                {
                    FirstParIndex = int.Parse(Result.Groups["par"].Value);
                    MarkValue = Result.Groups["MarkValue"].Value;
                    Text += (MarkValue == "" ? "" : "_" + MarkValue);
                    StartPoint = int.Parse(Result.Groups["StartPoint"].Value);
                    dStartPoint = int.Parse(Result.Groups["dStart"].Value);
                }
                // Anchored at the end, so when several entries are joined, the end position comes
                // from the last entry while the start came from the first; a single entry supplies
                // both, giving 9 in the example above.
                Result = Regex.Match(string_1, @"p(?<par>\d+)_[NQS]_\d+_@V(?<MarkValue>[^@]*)@V_@S(?<StartPoint>\d+)@S_@E(?<EndPoint>\d+)@E_@D(?<dStart>\d+)@D$");
                if (Result.Success)
                {
                    EndPoint = int.Parse(Result.Groups["EndPoint"].Value);
                }
            }
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="node"></param>
        public void Add(DocNode node)
        {
            // Sets Parent but does not remove the node from an earlier parent's ChildNodes, so
            // moving a node means removing it there first.
            ChildNodes.Add(node);
            node.Parent = this;
        }

        /// <summary>
        /// Equal start and end give 0. Otherwise the smaller start comes first, and on a shared
        /// start the larger end comes first, so an enclosing range precedes ranges nested in it:
        /// start 2 with end 10 sorts before start 2 with end 5.
        /// </summary>
        public int CompareTo(DocNode other)
        {
            if (pStartPoint == other.pStartPoint && pEndPoint == other.pEndPoint)
            {
                return 0;
            }
            if (pStartPoint < other.pStartPoint || (pStartPoint == other.pStartPoint) && pEndPoint > other.pEndPoint)
            {
                return -1;
            }
            return 1;
        }

        public MarkType GetParMarkTypeByIndex(int ParIndex)
        {
            // The Contains test only filters, since "p1" also occurs in "p12"; the regex, which
            // requires an underscore after the number, decides. Unlike the constructor's pattern,
            // this one accepts negative positions.
            if (string_0.Contains("p" + ParIndex))//优化速度
            {
                string Pattern = String.Format(@"p{0}_[NQS]_(?<TypeValue>\d+)_@V[^@]*@V_@S[\-\d]+@S_@E[\-\d]+@E_@D[\-\d]+@D", ParIndex);
                Match Result = Regex.Match(string_0, Pattern);
                if (Result.Success)
                {
                    // The entry's middle number is cast straight to MarkType; a number with no
                    // matching member gives an undefined enum value, not an error.
                    return (MarkType)(int.Parse(Result.Groups["TypeValue"].Value));
                }
                return MarkType.E_99异常类型;
            }
            return MarkType.E_99异常类型;
        }

        /// <summary>
        /// 书签名称
        /// </summary>
        public string pBookMarkName { get { if (BookMarkName == "") { BookMarkName += "B"; for (int i = 0; i < 5; i++) { BookMarkName += BRandom.Next(10).ToString(); } } return BookMarkName; } }

        /// <summary>
        ///对应父级数据再该段落的开始位置
        /// </summary>
        public int pdStartPoint
        {
            get { return dStartPoint; }
            set { dStartPoint = value; }
        }

        /// <summary>
        /// 表示末尾字符串要删除的开始位置
        /// </summary>
        public int pEndPoint
        {
            get { return EndPoint; }
            set { EndPoint = value; }
        }

        /// <summary>
        ///末尾位置
        /// </summary>
        public int pFirstParIndex
        {
            get { return FirstParIndex; }
            set { FirstParIndex = value; }
        }

        /// <summary>
        ///获得标记数据行的标记类型，一般情况通过pFirstParIndex找出来，但是对于中间插入行所谓首行不是标记行，这时需要从标记数据中查找
        /// 为了优化速度 在第一行也做了保留
        /// </summary>
        public MarkType pFirstParMarkType
        {
            // If the constructor parsed nothing, FirstParIndex is -1 and the lookup searches for
            // "p-1".
            get
            {
                return GetParMarkTypeByIndex(FirstParIndex);
            }
        }

        /// <summary>
        ///Value标记位置
        /// </summary>
        public string pMarkValue
        {
            get { return MarkValue; }
            set { MarkValue = value; }
        }

        public Guid pNodeGuid
        {
            get { return NodeGuid; }
        }

        /// <summary>
        ///1为标记位置开始，2为TagShowDoc开始，4为引用数据开始
        /// </summary>
        public int pStartPoint
        {
            get { return StartPoint; }
            set { StartPoint = value; }
        }

        public string pTagDocValue
        {
            get { return TagDocValue; }
            set { TagDocValue = value; }
        }

        public NodeType pType
        {
            get { return Type; }
            set
            {
                if (Type != value)
                {
                    Type = value;
                }
            }
        }

        public string String_0
        {
            get { return string_0; }
        }

        public string TheMarkValue
        {
            get
            {
                // pMarkValue's setter accepts null, so this property returns an empty string in
                // that case.
                if (MarkValue == null)
                {
                    return "";
                }
                return MarkValue;
            }
        }

        public QueType QueType { get; set; }
        /// <summary>
        /// Shared by all nodes; only pBookMarkName reads it.
        /// </summary>
        private static Random BRandom = new Random();//处理一个书签生成问题
    }
}
