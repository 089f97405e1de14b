/*
 * Serializable pair of a knowledge id and its name.
 */
using System;

namespace RalmeNix.JsonModel.Question
{
    [Serializable]
    public class Knowledgelist
    {
        public string knowledgeId { get; set; }
        public string knowledgeName { get; set; }
    }
}
