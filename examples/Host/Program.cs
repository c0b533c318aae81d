using System;
using System.Windows.Forms;

using ArchitectureLayer.Architecture;

using GUILibraryInterfaces.FunctionalPanel;

namespace AlarmGroupPanel.Examples
{
    // Does the host's part: loads the device description given as argument into the kernel,
    // shows both panels side by side, and unloads them when the window closes
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // The first argument must be the path of the device description; without one, this
            // throws before any window is shown.
            Kernel kernel = new Kernel(args[0]);
            Form form = new Form { Text = "Alarm groups of " + kernel.DomainId, Width = 1400, Height = 700 };
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
            form.Controls.Add(split);
            // Set only after the container is docked on the 1400-wide form, so a distance of 700
            // lies within its width.
            split.SplitterDistance = 700;
            FunctionalPanel[] panels = { new AlarmFunctionalPanel(), new ATV71AlarmGroupPanel() };
            split.Panel1.Controls.Add(panels[0]);
            split.Panel2.Controls.Add(panels[1]);
            foreach (FunctionalPanel panel in panels)
            {
                // Every panel gets the kernel before the form runs, and is unloaded once it
                // closes.
                panel.SetKernel(kernel);
                panel.Dock = DockStyle.Fill;
            }
            form.FormClosed += (sender, e) => Array.ForEach(panels, panel => panel.Unload());
            Application.Run(form);
        }
    }
}
