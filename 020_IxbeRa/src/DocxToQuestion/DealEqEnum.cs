/*
 * Internal enum with three states, None, Begin and Dearing, numbered from zero.
 */
using RalmeNix.CommonUIControl;
using NetOffice.WordApi;
using NetOffice.WordApi.Enums;

namespace IxbeRa.DocxToQuestion
{
  internal enum  DealEqEnum
  {
    None,
    Begin,
    Dearing
  }
}
