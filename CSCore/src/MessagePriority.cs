/*
 * Priority values with Normal as 1 and Urgent as 4. GetPriorityText returns "Urgent" for 4 and an
 * empty string for 1 or any other value.
 */
namespace CSCore
{
    public static class MessagePriority
    {
        public static int Normal = 1;
        public static int Urgent = 4;

        public static string GetPriorityText(int aPriority)
        {
            string s = "";

            switch (aPriority)
            {
                case 1:
                    s = "";
                    break;
                case 4:
                    s = "Urgent";
                    break;
            }

            return s;
        }

    }
}
