/*
 * Holds one marked region of a Word document as a tree node. The constructor parses a mark string
 * into a paragraph index, a mark value and character offsets. Add links children as a doubly
 * linked sibling list with a parent pointer, and CompareTo orders nodes by position so that an
 * enclosing region sorts ahead of regions nested at its start. MarkService builds Word ranges from
 * pStartPoint, pEndPoint and pdStartPoint, and walks Parent, Preview and Next to reach the
 * question-type heading and the neighbouring rows. Every offset stays -1 until a mark string
 * supplies it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CliperService.CliperService
{
    public class DocNode : IComparable<DocNode>
    {
        //book标签名字
        private string BookMarkName;
        //dstartPoint是节点开始位置到标记开始位置的偏移
        private int dStartPoint;
        /// <summary>
        /// Taken from the last mark in the mark string. It is -1 when no mark parses, and 1000000
        /// for N_00素材macthNew nodes that have no parsed end.
        /// </summary>
        private int EndPoint;
        //起始段索引
        private int FirstParIndex;
        private string MarkValue;
        private Guid NodeGuid;
        //节点开始位置
        private int StartPoint;
        private string MarkString;
        //Tag库中的题型文字
        private string TagDocValue;
        private static Random BRandom = new Random();
        private NodeType Type;
        public string Text { get; set; }
        public List<DocNode> ChildNodes { get; set; }
        public DocNode Parent { get; set; }
        /// <summary>
        /// The previous sibling under the same parent, set by Add; it is null for the first child.
        /// </summary>
        public DocNode Preview { get; set; }
        public DocNode Next { get; set; }
        //是何种题型
        public QueType QueType { get; set; }
        //构造
        public DocNode(string NodeName, NodeType type)
            : this(NodeName, "", type)
        { 
        }

        public DocNode(string NodeName, string markString, NodeType type)
        {
            this.ChildNodes = new List<DocNode>();
            this.NodeGuid = Guid.NewGuid();
            this.Type = NodeType.UnKnown;
            this.FirstParIndex = -1;
            this.StartPoint = -1;
            this.dStartPoint = -1;
            this.EndPoint = -1;
            this.MarkValue = "";
            this.TagDocValue = "";
            this.MarkString = "";
            this.QueType = QueType.Unkown;
            this.BookMarkName = "";
            this.Text = NodeName;
            this.Type = type;
            // Gives this node type an end of 1000000. The end-anchored match below still replaces
            // it when the mark string carries an @E value.
            if (this.Type == NodeType.N_00素材macthNew)
            {
                this.EndPoint = 1000000;
            }
            if (!string.IsNullOrEmpty(markString))
            {
                this.MarkString = markString;
                // Anchored at the start, so only the first mark in a joined mark string supplies
                // the paragraph index, value, start and dStart. For example,
                // "p3_Q_12_@VA@V_@S100@S_@E150@E_@D4@D" gives FirstParIndex 3, MarkValue "A", Text
                // "name_A", StartPoint 100 and dStartPoint 4.
                Match match = Regex.Match(markString, @"^p(?<par>\d+)_[NQS]_\d+_@V(?<MarkValue>[^@]*)@V_@S(?<StartPoint>\d+)@S_@E(?<EndPoint>\d+)@E_@D(?<dStart>\d+)@D");
                if (match.Success)
                {
                    this.FirstParIndex = int.Parse(match.Groups["par"].Value);
                    this.MarkValue = match.Groups["MarkValue"].Value;
                    this.Text = this.Text + (this.MarkValue == "" ? "" : "_" + this.MarkValue);
                    this.StartPoint = int.Parse(match.Groups["StartPoint"].Value);
                    this.dStartPoint = int.Parse(match.Groups["dStart"].Value);
                }
                // Anchored at the end, so the end offset comes from the last mark. For the single
                // mark above, EndPoint becomes 150; a string that joins several marks spans from
                // the first mark's start to the last mark's end. Neither regex accepts minus
                // signs, so negative offsets leave the -1 defaults.
                match = Regex.Match(markString,  @"p(?<par>\d+)_[NQS]_\d+_@V(?<MarkValue>[^@]*)@V_@S(?<StartPoint>\d+)@S_@E(?<EndPoint>\d+)@E_@D(?<dStart>\d+)@D$");
                if (match.Success)
                {
                    this.EndPoint = int.Parse(match.Groups["EndPoint"].Value);
                }
            }
        }

        public void Add(DocNode node)
        {
            // The current last child becomes node's Preview and gets node as its Next, so the
            // siblings stay doubly linked. A first child keeps both links null.
            DocNode pre = this.ChildNodes.LastOrDefault<DocNode>();
            if (pre != null)
            {
                pre.Next = node;
                node.Preview = pre;
            }

            this.ChildNodes.Add(node);
            node.Parent = this;
        }

        public int CompareTo(DocNode other)
        {
            // Orders by start ascending, and on equal starts the node with the larger end comes
            // first. For example, this (10,30) against other (10,50) has equal starts and 30 <=
            // 50, so it returns 1 and (10,50) sorts first; (5,80) against (10,30) returns -1.
            if ((this.pStartPoint == other.pStartPoint) && (this.pEndPoint == other.pEndPoint))
            {
                return 0;
            }
            if ((this.pStartPoint >= other.pStartPoint) && ((this.pStartPoint != other.pStartPoint) || (this.pEndPoint <= other.pEndPoint)))
            {
                return 1;
            }
            return -1;
        }

        public MarkType GetParMarkTypeByIndex(int ParIndex)
        {
            // Returns E_99异常类型 both when no mark for ParIndex exists and when the mark does not
            // fit the pattern. Otherwise the number between the [NQS] letter and _@V is cast, so
            // p3_Q_12_… gives (MarkType)12. Unlike the constructor, this pattern allows minus
            // signs in the offsets.
            if (this.MarkString.Contains("p" + ParIndex))
            {
                string pattern = string.Format("p{0}" + @"_[NQS]_(?<TypeValue>\d+)_@V[^@]*@V_@S[\-\d]+@S_@E[\-\d]+@E_@D[\-\d]+@D", ParIndex);
                Match match = Regex.Match(this.MarkString, pattern);
                if (match.Success)
                {
                    return (MarkType)int.Parse(match.Groups["TypeValue"].Value);
                }
                return MarkType.E_99异常类型;
            }
            return MarkType.E_99异常类型;
        }

        public string pBookMarkName
        {
            get
            {
                // Generated on the first read as "B" plus five random digits, e.g. "B04719", and
                // then cached, so later reads return the same name.
                if (this.BookMarkName == "")
                {
                    this.BookMarkName = this.BookMarkName + "B";
                    for (int i = 0; i < 5; i++)
                    {
                        this.BookMarkName = this.BookMarkName + BRandom.Next(10).ToString();
                    }
                }
                return this.BookMarkName;
            }
        }

        public int pdStartPoint
        {
            get
            {
                return this.dStartPoint;
            }
            set
            {
                this.dStartPoint = value;
            }
        }

        public int pEndPoint
        {
            get
            {
                return this.EndPoint;
            }
            set
            {
                this.EndPoint = value;
            }
        }

        public int pFirstParIndex
        {
            get
            {
                return this.FirstParIndex;
            }
            set
            {
                this.FirstParIndex = value;
            }
        }

        /// <summary>
        /// Gives E_99异常类型 while no mark string has been parsed, because FirstParIndex is still -1.
        /// </summary>
        public MarkType pFirstParMarkType
        {
            get
            {
                return this.GetParMarkTypeByIndex(this.FirstParIndex);
            }
        }

        public string pMarkValue
        {
            get
            {
                return this.MarkValue;
            }
            set
            {
                this.MarkValue = value;
            }
        }

        public Guid pNodeGuid
        {
            get
            {
                return this.NodeGuid;
            }
        }

        public int pStartPoint
        {
            get
            {
                return this.StartPoint;
            }
            set
            {
                this.StartPoint = value;
            }
        }

        public string pTagDocValue
        {
            get
            {
                return this.TagDocValue;
            }
            set
            {
                this.TagDocValue = value;
            }
        }

        public NodeType pType
        {
            get
            {
                return this.Type;
            }
            set
            {
                if (this.Type != value)
                {
                    this.Type = value;
                }
            }
        }

        public string String_0
        {
            get
            {
                return this.MarkString;
            }
        }

        /// <summary>
        /// A null-safe read: the constructor sets "", but the pMarkValue setter can store null.
        /// </summary>
        public string TheMarkValue
        {
            get
            {
                if (this.MarkValue == null)
                {
                    return "";
                }
                return this.MarkValue;
            }
        }
    }
}
