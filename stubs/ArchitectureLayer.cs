// Stand-in for the drive-configuration host's ArchitectureLayer library: a kernel that loads a device
// description file and provides its parameter models by path.
using System.Collections.Generic;
using System.Xml.Linq;

using ParametersManager.Architecture;

namespace ArchitectureLayer.Architecture
{
    public interface IKernel
    {
        string DomainId { get; }

        IElementsProvider ElementsProvider { get; }
    }

    public interface IElementsProvider
    {
        T GetElement<T>(string path) where T : class;
    }

    // <Device DomainId="..."><ParameterModel id="..."> MDL, CFG, PRM nodes </ParameterModel></Device>
    public class Kernel : IKernel, IElementsProvider
    {
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        public Kernel(string descriptionPath)
        {
            XElement device = XDocument.Load(descriptionPath).Root;
            this.DomainId = (string)device.Attribute("DomainId");
            foreach (XElement model in device.Elements("ParameterModel"))
            {
                string id = this.DomainId + (string)model.Attribute("id");
                this.elements[id] = new ParametersManagerBrick(id, model);
            }
        }

        public string DomainId { get; private set; }

        public IElementsProvider ElementsProvider
        {
            get { return this; }
        }

        public T GetElement<T>(string path) where T : class
        {
            object element;
            this.elements.TryGetValue(path, out element);
            return element as T;
        }
    }
}

namespace ArchitectureLayer.Exchanges
{
    public interface INotification
    {
        void Unload();

        void NotificationLinkedDataHasChanged(object objectId, object newValue);
    }
}
