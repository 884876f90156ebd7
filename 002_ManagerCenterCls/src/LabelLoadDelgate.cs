/*
 * Delegate signature taking a Label, its text, an image index and a flag.
 */
using System.Windows.Forms;


namespace ManagerCenter.Cls
{
    public delegate void LabelLoadDelgate(Label label,string text,int imageindex,int flag);
}
