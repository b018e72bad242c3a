/*
 * Status codes with fixed integer values, two of them negative.
 */
namespace JalroRia.Model
{
    public enum StatusExporte
    {
        New = 0,
        Assigned = 1,
        Updated = 2,
        Ban = -1,
        Processing = -2
    }
}
