/*
 * Declares an internal class with no members or behaviour.
 */
using System.Windows.Forms;

namespace WindowsFormsDSP.Communication
{
    class ManagementBaseObject
    {
    }
}
