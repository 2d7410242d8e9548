/*
 * Declares an empty internal class SFiles with no members.
 */
using log4net;
using Logger;

namespace ModifyInputFiles
{
    internal class SFiles
    {
    }
}
