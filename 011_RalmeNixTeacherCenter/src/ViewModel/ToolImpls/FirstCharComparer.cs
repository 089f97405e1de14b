/*
 * Orders StudentEvaluate items by PinYin using an ordinal comparison. An empty PinYin is first
 * filled from NameHelper.WholeChars and stored on the item, so sorting changes the items
 * themselves.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Evaluate;
using RalmeNix.TeacherCenter.Helper;

namespace RalmeNix.TeacherCenter.ViewModel.ToolImpls
{
    public class FirstCharComparer : IComparer<StudentEvaluate>
    {
        public int Compare(StudentEvaluate x, StudentEvaluate y)
        {
            if (x != null && y != null)
            {
                if (string.IsNullOrEmpty(x.PinYin))
                {
                    x.PinYin = NameHelper.WholeChars(x);
                }
                if (string.IsNullOrEmpty(y.PinYin))
                {
                    y.PinYin = NameHelper.WholeChars(y);
                }

                int compar = string.CompareOrdinal(x.PinYin, y.PinYin);
                if (compar == 0)
                {
                    int rankX;
                    // Equal PinYin falls back to rank parsed as an integer, and a rank that fails
                    // to parse counts as 0. If either item is null, the pair is reported equal.
                    int.TryParse(x.rank, out rankX);
                    int rankY;
                    int.TryParse(y.rank, out rankY);
                    compar = rankX < rankY ? -1 : (rankY == rankX ? 0 : 1);
                }
                return compar;

            }
            return 0;
        }
    }
}
