// Stand-in for the drive-configuration host's GUILibraryInterfaces library: the functional panel that
// the host loads, and the linker that binds a panel's objects to attributes of the kernel.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Exchanges;

using GUILibraryInterfaces.Common.Factory;
using GUILibraryInterfaces.Common.PropertyModel;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace GUILibraryInterfaces.Common.PropertyModel
{
    public enum OperationValue
    {
        NONE
    }

    // A designer property of a widget bound to a model attribute
    public class PSProperty
    {
        public string AttributeName { get; set; }

        public string AttributeType { get; set; }

        public OperationValue Operation { get; set; }
    }
}

namespace GUILibraryInterfaces.Common.Factory
{
    // Links objects of a panel to kernel attributes: the panel is told each value at once and on each change
    public class Linker
    {
        private readonly IKernel kernel;
        private readonly INotification panel;
        private readonly List<Link> links = new List<Link>();

        public Linker(IKernel kernel, INotification panel)
        {
            this.kernel = kernel;
            this.panel = panel;
        }

        // path: the brick's path | the attribute's path in the brick
        public void RegisterLink(object objectId, string path)
        {
            int split = path.IndexOf('|');
            ParametersManagerBrick brick = split < 0 ? null : this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(path.Substring(0, split));
            IAttribute attribute = brick?.GetElement(path.Substring(split + 1)) as IAttribute;
            if (attribute == null)
            {
                throw new ArgumentException("No attribute at " + path, "path");
            }
            Link link = new Link { ObjectId = objectId, Attribute = attribute };
            link.Handler = value => this.panel.NotificationLinkedDataHasChanged(objectId, value);
            this.links.Add(link);
            attribute.ValueChanged += link.Handler;
            link.Handler(attribute.Value);
        }

        public void UnRegisterLink(object objectId)
        {
            Link link = this.Find(objectId);
            if (link != null)
            {
                link.Attribute.ValueChanged -= link.Handler;
                this.links.Remove(link);
            }
        }

        public IAttribute GetLinkedAttribute(object objectId)
        {
            return this.Find(objectId)?.Attribute;
        }

        // the link of an object id, found by Equals
        private Link Find(object objectId)
        {
            return this.links.Find(candidate => candidate.ObjectId.Equals(objectId));
        }

        private class Link
        {
            public object ObjectId;
            public IAttribute Attribute;
            public Action<object> Handler;
        }
    }
}

namespace GUILibraryInterfaces.FunctionalPanel
{
    // The base of every panel that the host loads: SetKernel first, Unload when the host lets it go
    public class FunctionalPanel : UserControl, INotification
    {
        protected IKernel kernel;

        public PSProperty PSBackColor { get; } = new PSProperty();

        public PSProperty PSVisible { get; } = new PSProperty();

        public PSProperty PSWidgetIdentifer { get; } = new PSProperty();

        protected Linker Linker { get; private set; }

        public virtual void SetKernel(IKernel kernel)
        {
            this.kernel = kernel;
            this.Linker = new Linker(kernel, this);
        }

        public virtual void Unload()
        {
        }

        public virtual void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
        }
    }
}
