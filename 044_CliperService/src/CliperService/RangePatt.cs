/*
 * One range rule from Rules.xml: a node type, a name, and a regex that WordHelp runs over the
 * document's paragraph records. The constructor parses the node type from its text and throws for
 * a name that NodeType lacks. ChildPatt holds at most one nested rule.
 */
using System;

namespace CliperService.CliperService
{
    public class RangePatt
    {
        NodeType _nodeType;

        string _nodeName;

        string _pattern;

        RangePatt _childPatt;

        public RangePatt(string nodeType, string nodeName, string pattern)
        {
            _nodeType=(NodeType) Enum.Parse(typeof(NodeType),nodeType);
            _nodeName = nodeName;
            _pattern = pattern;
        }

        public NodeType NodeType
        {
            get { return _nodeType; }
            set { _nodeType = value; }
        }

        public string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        public string Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }

        public RangePatt ChildPatt
        {
            get { return _childPatt; }
            set { _childPatt = value; }
        }
    }
}
