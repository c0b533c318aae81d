// Stand-in for the drive-configuration host's ParametersManager library: a parameter model read from
// a device description, whose elements are reached by paths of `KIND#name` segments joined by `|`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations
{
    public static class ElementPath
    {
        public static string _ConcatenatePaths(string first, string second)
        {
            return first + "|" + second;
        }
    }

    // One element of a model: MDL, CFG, PRM or ATB, read from the XML node of that name
    public class Element
    {
        protected readonly List<Element> children = new List<Element>();
        private readonly string segment;

        protected Element(string pmId, string path)
        {
            this.PMId = pmId;
            this.Path = path;
            this.segment = path?.Substring(path.LastIndexOf('|') + 1);
        }

        public string PMId { get; private set; }

        public string Path { get; private set; }

        // resolves a path below this element, null when nothing is there
        public Element GetElement(string path)
        {
            Element element = this;
            foreach (string segment in path.Split('|'))
            {
                element = element?.children.Find(child => child.segment == segment);
            }
            return element;
        }

        protected void ReadChildren(XElement node)
        {
            foreach (XElement childNode in node.Elements())
            {
                string path = this.ChildPath(childNode.Name.LocalName, (string)childNode.Attribute("name"));
                Element child = childNode.Name == "PRM" ? new Parameter(this.PMId, path, childNode)
                    : childNode.Name == "CFG" ? new Configuration(this.PMId, path) : new Element(this.PMId, path);
                child.ReadChildren(childNode);
                this.children.Add(child);
            }
        }

        protected string ChildPath(string kind, string name)
        {
            string segment = kind + "#" + name;
            return this.Path == null ? segment : ElementPath._ConcatenatePaths(this.Path, segment);
        }
    }
}

namespace ParametersManager.Architecture
{
    // A parameter model, registered in the kernel under its id
    public class ParametersManagerBrick : Element
    {
        public ParametersManagerBrick(string id, XElement model)
            : base(id, null)
        {
            this.ReadChildren(model);
        }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    public interface IConfiguration
    {
        IConfiguration GetSubConfiguration(string name);

        IList<IParameter> GetParameters();
    }

    public class Configuration : Element, IConfiguration
    {
        public Configuration(string pmId, string path)
            : base(pmId, path)
        {
        }

        public IConfiguration GetSubConfiguration(string name)
        {
            return this.GetElement("CFG#" + name) as IConfiguration;
        }

        public IList<IParameter> GetParameters()
        {
            return this.children.OfType<IParameter>().ToList();
        }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    public interface IParameter
    {
        string PMId { get; }

        string Path { get; }

        IExtendedAttribute GetAttribute(string name);
    }

    // A parameter: each XML attribute of its node but `name` is one of its attributes
    public class Parameter : Element, IParameter
    {
        public Parameter(string pmId, string path, XElement node)
            : base(pmId, path)
        {
            foreach (XAttribute attribute in node.Attributes().Where(attribute => attribute.Name != "name"))
            {
                this.children.Add(new ExtendedAttribute(pmId, this.ChildPath("ATB", attribute.Name.LocalName), attribute.Value));
            }
        }

        public IExtendedAttribute GetAttribute(string name)
        {
            return this.GetElement("ATB#" + name) as IExtendedAttribute;
        }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    public interface IAttribute
    {
        object Value { get; }

        event Action<object> ValueChanged;

        void ChangeFrom(object sender, object value);
    }

    public interface IExtendedAttribute : IAttribute
    {
        string Path { get; }
    }

    public class ExtendedAttribute : Element, IExtendedAttribute
    {
        public ExtendedAttribute(string pmId, string path, string text)
            : base(pmId, path)
        {
            bool flag;
            this.Value = bool.TryParse(text, out flag) ? (object)flag : text;
        }

        public object Value { get; private set; }

        public event Action<object> ValueChanged;

        public void ChangeFrom(object sender, object value)
        {
            this.Value = value;
            this.ValueChanged?.Invoke(value);
        }
    }
}
