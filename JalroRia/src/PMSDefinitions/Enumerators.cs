/*
 * Two nested enumerations with a single member each: action PROCESS and source NONE.
 */
namespace PMSDefinitions.Extended
{
    public static class Enumerators
    {
        public enum Action
        {
            PROCESS
        }

        public enum Source
        {
            NONE
        }
    }
}
