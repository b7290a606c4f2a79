using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalveVex.UML.Containers
{
    /// <summary>
    /// Each shape kind sets its own default BackColor in the parameterless constructor, and
    /// ShouldSerializeBackColor compares against that same colour, so both places must change
    /// together or the default will be saved as if the user had chosen it.
    /// </summary>
    public class Class : ReflectionContainer
    {
        /// <summary>
        /// Initializes a new instance of the Class class.
        /// </summary>
        public Class()
        {
            BackColor = Color.Thistle;
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the default colour is set before the
        /// name is applied.
        /// </summary>
        public Class(string g):this()
        {
            SetName(g);
        }

        public override bool ShouldSerializeBackColor()
        {
            // Returns false while the colour is still the default, so only a colour the user has
            // changed is written out.
            return BackColor != Color.Thistle;
        }

    }
    public class Enum : ReflectionContainer
    {
        /// <summary>
        /// Initializes a new instance of the Enum class.
        /// </summary>
        public Enum()
        {
            BackColor = Color.PeachPuff;
        }

        public Enum(string g):this()
        {
            SetName(g);
        }

        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.PeachPuff;
        }
    }

    public class Delegate : ReflectionContainer
    {
        /// <summary>
        /// Initializes a new instance of the Delegate class.
        /// </summary>
        public Delegate()
        {
            BackColor = Color.LightPink;
        }
        public Delegate(string g):this()
        {
            SetName(g);
        }
        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.LightPink;
        }
    }
    public class Struct : ReflectionContainer
    {
        /// <summary>
        /// Initializes a new instance of the Struct class.
        /// </summary>
        public Struct()
        {
            BackColor = Color.LightSteelBlue;
        }
        public Struct(string g):this()
        {
            SetName(g);
        }
        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.LightSteelBlue;
        }
    }
    public class Property : ReflectionContainer
    {
        /// <summary>
        /// Initializes a new instance of the Property class.
        /// </summary>
        public Property()
        {
            BackColor = Color.Lavender;
        }
        public Property(string g)
            : this()
        {
            SetName(g);
        }
        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.Lavender;
        }
    }
    /// <summary>
    /// Shares the Lavender default with Property, so the two kinds can only be told apart by
    /// something other than their default colour.
    /// </summary>
    public class Event : ReflectionContainer
    {
        public Event()
        {
            BackColor = Color.Lavender;
        }
        public Event(string g)
            : this()
        {
            SetName(g);
        }
        public override bool ShouldSerializeBackColor()
        {
            return BackColor != Color.Lavender;
        }
    }
}
