/*
 * Works over sequences of nodes: counting nodes that hold blanks, detecting answer-like nodes, and
 * taking a run of related nodes off the front of a queue.
 */
using System.Collections.Generic;

namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    public static class NodeCollectUtils
    {
        public static int GetBlankNodeCount(IEnumerable<Node> relationQueue)
        {
            int blankCount = 0;
            foreach (Node node in relationQueue)
            {
                // Counts nodes, not blanks: a node with three "[_]" adds one.
                if (Node.GetBlankCount(node) > 0)
                {
                    blankCount++;
                }
            }
            return blankCount;
        }

        public static bool HasAnswerOrAnalyze(IEnumerable<Node> relationQueue)
        {
            foreach (Node node in relationQueue)
            {
                if (Node.CheckAnswerOrAnalysis(node.IndexType))
                {
                    return true;
                }
            }
            return false;
        }

        public static Queue<Node> GetMaxRelationQueue(Queue<Node> unLineHeaderQueue, string[] indexWords)
        {
            Queue<Node> relationQueue = new Queue<Node>();
            Node node = null;
            Node node1 = null;
            // The first node is always taken, so the queue must be non-empty. Later nodes follow
            // while each one's Adjacent is the node just taken and it either has the same type
            // with the next index word or both are answer-like; taken nodes are removed from the
            // input queue.
            do
            {
                node = unLineHeaderQueue.Dequeue();
                relationQueue.Enqueue(node);
                node1 = node;
                if (unLineHeaderQueue.Count > 0)
                {
                    node = unLineHeaderQueue.Peek();
                }

            } while (node.Adjacent == node1 && unLineHeaderQueue.Count > 0 && NodeUtils.IsSameTypeNode(node.IndexType, node1, node.IndexWord, indexWords, true));
            return relationQueue;
        }
    }
}
