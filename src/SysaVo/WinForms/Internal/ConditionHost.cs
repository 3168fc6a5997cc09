// ConditionHost is the real name of the obfuscated interface p (the owner a Condition notifies): RangeCondition takes
// a ConditionHost, ConditionalAttributes passes itself as p, and Condition keeps it as p. Both names are one type.
global using ConditionHost = SysaVo.WinForms.Internal.p;
