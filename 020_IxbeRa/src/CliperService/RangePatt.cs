/*
 * Holds one range rule from Rules.xml: the node type it produces, a name, its pattern text, and at
 * most one child rule. The constructor turns the node type text into a NodeType with Enum.Parse,
 * so a name that is not a NodeType member throws.
 */
using System;
using IxbeRa.CliperService;

namespace IxbeRa.CliperService
{
    public class RangePatt
    {
        public RangePatt(string nodeType, string nodeName, string pattern)
        {
            _nodeType = (NodeType)Enum.Parse(typeof(NodeType), nodeType);
            _nodeName = nodeName;
            _pattern = pattern;
        }

        private NodeType _nodeType;

        public NodeType NodeType
        {
            get { return _nodeType; }
            set { _nodeType = value; }
        }

        private string _nodeName;

        public string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        private string _pattern;

        public string Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }

        /// <summary>
        /// Only one child rule fits here; PattCollection keeps the last valid one it reads.
        /// </summary>
        private RangePatt _childPatt;

        public RangePatt ChildPatt
        {
            get { return _childPatt; }
            set { _childPatt = value; }
        }
    }
}
