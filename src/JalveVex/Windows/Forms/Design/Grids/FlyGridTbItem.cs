/*
 * Registers FlyGrid as a designer toolbox item. It takes the icon, display name and type name from
 * FlyGrid and the assembly name from this item's own assembly. When the designer creates the
 * component, it first asks the host's type resolution service to reference two companion
 * assemblies, then leaves the actual creation to the base class.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Drawing.Design;
using JalveVex.Obfuscator;

namespace JalveVex.Windows.Forms.Design.Grids {
	[Serializable]
	[NotObfuscate]
	public class FlyGridTbItem : ToolboxItem {
		public FlyGridTbItem () {
			Bitmap = new System.Drawing.Bitmap (typeof (FlyGrid), "FlyGrid.bmp");

			AssemblyName = GetType ().Assembly.GetName ();
			DisplayName = typeof (FlyGrid).Name;
			TypeName = typeof (FlyGrid).FullName;
		}

		//Deserialization constructor (required).
		public FlyGridTbItem (SerializationInfo info, StreamingContext context) : this() {
			Deserialize (info, context);
		}

		// add an assembly that will be needed later that otherwise won't be loaded when you try to create your component
		protected override System.ComponentModel.IComponent[] CreateComponentsCore (IDesignerHost host) {
			try {
				var resolver = (ITypeResolutionService) host.GetService (typeof (ITypeResolutionService));
				if (resolver != null) {
					// Both companion references copy this assembly's version and hash algorithm,
					// so they resolve to the build that matches the item.
					var baseName = base.GetType ().Assembly.GetName ();

					var name = new AssemblyName {
						Name = "JalveVex.FlyGrid.Columns",
						Version = baseName.Version,
						HashAlgorithm = baseName.HashAlgorithm
					};
					resolver.ReferenceAssembly (name);

					name = new AssemblyName {
						Name = "JalveVex.FlyGrid.Design",
						Version = baseName.Version,
						HashAlgorithm = baseName.HashAlgorithm
					};
					resolver.ReferenceAssembly (name);
				}
			} catch (Exception ex) {
				// Any failure is shown in a message box and then ignored, so the component is
				// still created without the extra references.
				MessageBox.Show (string.Format ("Exception:\r\n{0}, \r\n StackTrace:\r\n{1}", ex.Message, ex.StackTrace));
			}

			return base.CreateComponentsCore (host);
		}
	}
}
