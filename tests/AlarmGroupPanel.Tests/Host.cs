/*
 * Plays the host's part for the tests. It resolves attributes of a kernel's parameter models by
 * path and shows a panel in a form that the caller disposes. Test parallelization is switched off,
 * so the test classes run one after another.
 */
using System.Windows.Forms;

using ArchitectureLayer.Architecture;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlarmGroupPanel.Tests
{
    // Does the host's part for the tests: a kernel from a device description, panels shown in a form
    internal static class Host
    {
        /// <summary>
        /// Appended to the kernel's DomainId, this gives the id the model is registered under.
        /// </summary>
        public const string DriveModel = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        public const string ExtraDataModel = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        public static IAttribute Attribute(IKernel kernel, string model, string path)
        {
            // A missing model throws a null reference here. A missing path returns null, and an
            // element that is not an attribute throws on the cast.
            return (IAttribute)kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + model).GetElement(path);
        }

        public static Form Show(Control panel)
        {
            Form form = new Form();
            form.Controls.Add(panel);
            form.Show();
            return form;
        }
    }
}
