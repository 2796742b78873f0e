/*
 * Names the two currencies by kind: Soft is 0, Hard is 1.
 */
namespace DraviBex.SharedLogic.Modules
{
    public enum CurrencyType
    {
        Soft,
        Hard,
    }
}
