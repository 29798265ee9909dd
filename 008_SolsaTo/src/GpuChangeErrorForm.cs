using System.Drawing;
using System.Windows.Forms;

namespace SolsaTo
{
    /// <summary>
    /// Tells the user how to finish by hand a GPU acceleration change that Settings could not
    /// make: deleting opengl32.dll beside the program turns the GPU on, copying it there turns it
    /// off.
    /// </summary>
    public class GpuChangeErrorForm : Form
    {
        GpuChangeErrorForm(string message)
        {
            Text = "GPU Acceleration";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 130);
            Controls.Add(new Label { Text = message, Location = new Point(12, 12), Size = new Size(396, 70) });
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(333, 92) };
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public static void GenGpuChangeErrorForm(bool useGpuAcceleration, string openglDllFullFname)
        {
            string message = useGpuAcceleration
                ? "Unable to turn GPU acceleration on. Close Lanrelor and delete " + openglDllFullFname + ", then restart Lanrelor."
                : "Unable to turn GPU acceleration off. Close Lanrelor and copy opengl32.dll from Binaries\\OPENGL_DLLS\\64_BIT to " + openglDllFullFname + ", then restart Lanrelor.";
            using (var form = new GpuChangeErrorForm(message))
            {
                form.ShowDialog();
            }
        }
    }
}
