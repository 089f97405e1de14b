/*
 * Ribbon control kinds numbered 0 to 2; Button is the default.
 */
using System;

namespace AddinService.Enum
{
    public enum RibbonButtonType
    {
        Button,

        CheckBox,

        RadioButton
    }
}
