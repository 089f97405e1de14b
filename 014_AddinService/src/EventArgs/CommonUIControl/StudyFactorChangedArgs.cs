/*
 * Event data carrying a selection as parallel string lists: sections, grades, terms, subjects,
 * share ranges, classes, exam types, subject names and grade names, plus start and end time
 * strings. Every list property follows one pattern. Its backing field starts as an empty list, the
 * setter stores whatever reference it is given, and the getter swaps null for a fresh empty list
 * before returning. Readers can therefore call Count or Add on any list without a null check.
 */
using System;
using System.Collections.Generic;

namespace AddinService.EventArgs.CommonUIControl
{
    /// <summary>
    /// 学段学科选择框选中的学段学科发生变化时的参数
    /// </summary>
    public class StudyFactorChangedArgs : System.EventArgs
    {
        private List<string> _sectionList = new List<string>();
        public List<string> SectionsList
        {
            get
            {
                // The null check runs on every read, so a null stored by the setter is replaced
                // here. For example, after SectionsList = null the first get creates and keeps a
                // new list with Count 0, and later gets return that same list.
                if (_sectionList == null)
                {
                    _sectionList = new List<string>();
                }
                // The live list is returned, not a copy, so items a handler adds through this
                // getter stay in the event args and every later reader sees them.
                return _sectionList;
            }
            // Stores the caller's reference as it is, so later changes the caller makes to that
            // list show up here too.
            set { _sectionList = value; }
        }

        private List<string> _gradeList = new List<string>();
        public List<string> GradeList
        {
            get
            {
                if (_gradeList == null)
                {
                    _gradeList = new List<string>();
                }
                return _gradeList;
            }
            set { _gradeList = value; }
        }
        private List<string> _termList = new List<string>();
        public List<string> TermList
        {
            get
            {
                if (_termList == null)
                {
                    _termList = new List<string>();
                }
                return _termList;
            }
            set { _termList = value; }
        }
        private List<string> _subjectList = new List<string>();
        public List<string> SubjectList
        {
            get
            {
                if (_subjectList == null)
                {
                    _subjectList = new List<string>();
                }
                return _subjectList;
            }
            set { _subjectList = value; }
        }

        private List<string> _shareRangeList = new List<string>();
        public List<string> ShareRangeList
        {
            get
            {
                if (_shareRangeList == null)
                {
                    _shareRangeList = new List<string>();
                }
                return _shareRangeList;
            }
            set { _shareRangeList = value; }
        }

        private List<string> _classList = new List<string>();
        public List<string> ClassList
        {
            get
            {
                if (_classList == null)
                {
                    _classList = new List<string>();
                }
                return _classList;
            }
            set { _classList = value; }
        }

        private List<string> _examTypeList = new List<string>();
        public List<string> ExamTypeList
        {
            get
            {
                if (_examTypeList == null)
                {
                    _examTypeList = new List<string>();
                }
                return _examTypeList;
            }
            set { _examTypeList = value; }
        }
        /// <summary>
        /// The two time strings get no null guard. They start empty, but after StartTime = null the
        /// getter returns null, unlike the lists, and no date format is checked.
        /// </summary>
        private string _startTime = string.Empty;
        public string StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        private string _endTime = string.Empty;
        public string EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        private List<string> _subjectNameList = new List<string>();
        public List<string> SubjectNameList
        {
            get
            {
                if (_subjectNameList == null)
                {
                    _subjectNameList = new List<string>();
                }
                return _subjectNameList;
            }
            set { _subjectNameList = value; }
        }

        private List<string> _gradeNameList = new List<string>();
        public List<string> GradeNameList
        {
            get
            {
                if (_gradeNameList == null)
                {
                    _gradeNameList = new List<string>();
                }
                return _gradeNameList;
            }
            set { _gradeNameList = value; }
        }

    }
}
