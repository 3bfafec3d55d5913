/*
 * Text filter node: a TextFilterRules2 rule with a string value.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region RuleTextNode2

    [Serializable()]
    public class RuleTextNode2 : FilteringNode2<TextFilterRules2, String>
    {
    }

    #endregion
}
