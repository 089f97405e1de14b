/*
 * Event data holding five independent string ids for section, grade, term, subject and range; none
 * of them is validated or required.
 */
using System;

namespace AddinService.EventArgs.Resource
{
    public class ResourcePropertyChangedEventArgs : System.EventArgs
    {
        public string sectionId { get; set; }

        public string gradeId { get; set; }

        public string termId { get; set; }

        public string subjectId { get; set; }

        public string rangeId { get; set; }
    }
}
