/*
 * Pairs a control with the single property of it that a kernel link drives. One label can
 * therefore hold separate links for its text and its foreground colour, told apart by value.
 */
using System.Windows.Forms;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Exchanges;

using GUILibraryInterfaces.Common.Factory;
using GUILibraryInterfaces.FunctionalPanel;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace AlarmGroupPanel
{
    //Structure used in order to register link between control and kernel for INFOLEVEL messages
    internal struct Identifier
    {
        public Identifier(Control control, TypeOfProperty property)
        {
            this.control = control;
            this.property = property;
        }

        private Control control;
        public Control Control
        {
            get { return control; }
        }
        private TypeOfProperty property;
        public TypeOfProperty Property
        {
            get { return property; }
        }

        /// <summary>
        /// TEXT links set a label's Text, and COLOR_FG links choose its red or black foreground.
        /// </summary>
        public enum TypeOfProperty
        {
            TEXT,
            COLOR_FG
        };
    }

}
