/*
 * Returns true only for the six NodeType members listed, from N_10ChoiceItem to N_16Difficulty,
 * and false for every other value.
 */
namespace IxbeRa.CliperService
{
    public class NodeRangeUntils
    {
        public static bool IsQueChildRange(NodeType type)
        {
            if (type == NodeType.N_10ChoiceItem || type == NodeType.N_11ComAbstract || type == NodeType.N_12Analysis || type == NodeType.N_13Answer 
                || type == NodeType.N_14Score || type == NodeType.N_16Difficulty)
            {
                return true;
            }
            return false;
        }
    }
}
