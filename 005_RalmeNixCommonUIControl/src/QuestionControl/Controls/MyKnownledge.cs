/*
 * Holds a name and an ID; ToString returns only the name, so list controls that render items as
 * text show the name while the ID stays attached.
 */
namespace RalmeNix.CommonUIControl.QuestionControl.Controls
{
    public class MyKnownledge
    {
        public MyKnownledge(string Name,string ID)
        {
            this.Name = Name;
            this.ID=ID;
        }

        public string Name { get; set; }

        public string ID { get; set; }

        public override string ToString()
        {
            return Name;
        }

    }
}
