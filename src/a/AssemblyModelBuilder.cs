/*
 * Builds a UML object tree from a type metadata model, turning each type into a container whose
 * label is a declaration string assembled from fixed text fragments. FillAssembly walks the
 * module's types, files each container under a namespace found or created by name, and adds nested
 * types and members. AddTypes does the same for a given array of types, with switches for bases
 * and members. Containers are filled depth-first: nested types first, then field, method, property
 * and event groups, each group sorted by name before it is attached. New objects are marked
 * Changed as they are made.
 */
using __ne77b9a9ae9e30b0dbdb6f510;
using __n4e07408562bedb8b60ce05c1;
using System;
using System.Collections;
using System.Reflection;
using JalveVex.UML.Containers;
using __nc555eab45d08845ae9f10d45;
using Assembly = JalveVex.UML.Containers.Assembly;

namespace a {

/// <summary>
/// Stateless helpers; every member is static, so the results depend only on the arguments and the
/// objects passed in.
/// </summary>
internal class AssemblyModelBuilder {
	/// <summary>
	/// Scans only the assembly's direct children in order and returns the first Namespace whose
	/// name matches exactly; deeper levels are not searched.
	/// </summary>
	internal static Namespace FindNamespace(Assembly assembly, string name) {
		foreach (JalveVex.UML.UmlObject item in ((assembly).__nf299791cddd3d6664f667084())) {
			if (item is Namespace && item.__n0ba78da300ddba81a445864b() == name) {
				return item as Namespace;
			}
		}
		// Null tells FillAssembly to create the namespace and add it.
		return null;
	}

	/// <summary>
	/// Built from two independent first-match chains, so the result can hold one fragment from
	/// each. Three flag values with the first, second and third fragments set in the second chain
	/// give the first fragment of the first chain and then the first fragment of the second.
	/// </summary>
	internal static string GetTypeModifiers(__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type) {
		string modifiers = string.Empty;
		if (type != null) {

			// Only one branch of this chain applies; the second test is negated, so the third
			// fragment is reached only when that test passes.
			if (type.__n21634cd9cfbd7ab76043c203() || type.__n8c5cadb351d1449b62a9919b())
				modifiers += (string)ai.dt();
			else if (!type.__n60734cbaf376719209137b4a())
				modifiers += (string)ai.du();
			else if (type.__nee3747da99ef96634d147b4b())
				modifiers += (string)ai.dz();

			// Second chain, applied whether or not the first added anything.
			if (type.__n8fbd8129c92fdd46450a45ea())
				modifiers += (string)ai.dv();
			else if (type.__n041026da1d8fd5f6a96fdf02()) 
				modifiers += (string)ai.dx();
			else if (type.__n4bcf3576ff5b7b3116d64c01())
				modifiers += (string)ai.dy();
		}
		return modifiers;
	}
	/// <summary>
	/// Starts from the type's modifiers, then appends a kind keyword and the type's name. With
	/// withoutBases false, classes may also list a base type, and classes, structs and interfaces
	/// may list implemented types. Delegates and enums never list bases.
	/// </summary>
	internal static string GetTypeDeclaration(__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type, bool withoutBases) {
		string declaration = string.Empty;
		// A type of this subtype is first replaced by what its lookup returns. If that is null,
		// the original object is kept.
		if (type is __nc555eab45d08845ae9f10d45.__n02ab4793403bb75453296b57) {
			var resolved = (type as __nc555eab45d08845ae9f10d45.__n02ab4793403bb75453296b57).__nef2d127de37b942baad06145();
			if (resolved != null)
				type = resolved;
		}
 
		declaration = GetTypeModifiers(type);
		// For delegates only the first entry of the method list is looked at; the loop always ends
		// after one pass.
		if (type.__nc28013376a1c6957dee88028()) {
			declaration += (string)ai.ec();
			foreach (__nc555eab45d08845ae9f10d45.__n9a83fe2a670a4ee8ead85b12 method in type.__n084fed08b978af4d7d196a74()) {
				// If the first method's name is not the expected one, nothing follows the keyword.
				if (method.__n9a83fe2a670a4ee8ead85b12() != (string)ai.ed())
					break;
				// Drops the method's name from the front of its other text and puts the type's
				// name there instead. For a 6-character name, characters 0 to 5 are cut and the
				// rest follows the type name.
				declaration += type.__nc555eab45d08845ae9f10d45() + method.__ne11b7559ab8336da8d60c725().Substring(method.__n9a83fe2a670a4ee8ead85b12().Length);
				break;
			}
		}
		else if (type.__n811786ad1ae74adfdd20dd03()) {
			declaration += (string)ai.ee();
			declaration += type.__nc555eab45d08845ae9f10d45();
		}
		else {
			// Records whether a separator has already been written, so later entries use the other
			// separator.
			bool hasBase = false;
			if (type.__n73475cb40a568e8da8a045ce()) {
				declaration += (string)ai.ef();
				declaration += type.__nc555eab45d08845ae9f10d45();
			}
			else if (type.__n90a7b3b525076dc48b30c8d5()) {
				declaration += (string)ai.eg();
				declaration += type.__nc555eab45d08845ae9f10d45();
			}
			else {
				// Plain class path: up to two optional fragments go before the keyword.
				if (type.__n3825f32b6ad7dbd198c159b1())
					declaration += (string)ai.ds();
				if (type.__na0aa8bf3834426d3e121fc69())
					declaration += (string)ai.dn();
				declaration += (string)ai.eh();
				declaration += type.__nc555eab45d08845ae9f10d45();
				if (!withoutBases) {
					var baseType = type.__nd4735e3a265e16eee03f5971();
					// A base type whose name equals the excluded fixed string is left out, and
					// hasBase stays false.
					if (baseType != null && baseType.__nc555eab45d08845ae9f10d45() != (string)ai.ei()) {
						declaration += (string)ai.ej();
						declaration += baseType.__nc555eab45d08845ae9f10d45();
						hasBase = true;
					}
				}
			}
			// Structs and interfaces skip the base-type step but still reach this loop. For them
			// the first implemented type always gets the first separator.
			if (!withoutBases) {
				var interfaces = type.__n2f0fd1e89b8de1d57292742e();
				foreach (__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 implemented in interfaces) {
					// Example: a class with a listed base and two interfaces gets separator ej
					// before the base, then ek before each interface.
					declaration += (string)(hasBase ? ai.ek() : ai.ej());
					declaration += implemented.__nc555eab45d08845ae9f10d45();
					hasBase = true;
				}
			}
		}
		return declaration;
	}

	/// <summary>
	/// The first check that matches chooses the container kind, and Class is the fallback. The
	/// label comes from GetTypeDeclaration, which repeats the same lookup on the resolved type.
	/// </summary>
	internal static __n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e CreateTypeContainer(__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type, bool withoutBases) {
		if (type is __nc555eab45d08845ae9f10d45.__n02ab4793403bb75453296b57) {
			var resolved = (type as __nc555eab45d08845ae9f10d45.__n02ab4793403bb75453296b57).__nef2d127de37b942baad06145();
			if (resolved != null)
				type = resolved;
		}

		string declaration = GetTypeDeclaration(type, withoutBases);
		if (type.__n90a7b3b525076dc48b30c8d5())
			return new Interface(declaration);
		if (type.__n811786ad1ae74adfdd20dd03())
			return new JalveVex.UML.Containers.Enum(declaration);
		if (type.__n73475cb40a568e8da8a045ce())
			return new Struct(declaration);
		if (type.__nc28013376a1c6957dee88028())
			return new JalveVex.UML.Containers.Delegate(declaration);
		return new Class(declaration);
	}

	/// <summary>
	/// Recurses depth-first, so each nested container is attached to its parent before its own
	/// nested types and members are added.
	/// </summary>
	internal static void AddNestedTypes(__n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e container, __nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type, bool withoutBases, bool withMembers) {
		foreach (__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 nested in type.__n4b227777d4dd1fc61c6f884f()) {
			__n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e nestedContainer = CreateTypeContainer(nested, withoutBases);
			nestedContainer.State = JalveVex.UML.ObjectState.Changed;
			// Links the container to its metadata object, as AddTypes and FillAssembly also do.
			nestedContainer.__n5feceb66ffc86f38d952786c(nested);
			((container).__nf299791cddd3d6664f667084()).Add(nestedContainer);
			AddNestedTypes(nestedContainer, nested, withoutBases, withMembers);
			if (withMembers)
				AddMembers(nested, nestedContainer);
		}
	}

	/// <summary>
	/// Fixes the group order inside a container: fields, methods without special-name ones,
	/// properties, then events. Empty groups are not added.
	/// </summary>
	internal static void AddMembers(__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type, __n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e container) {
		AddFields(type, container);
		AddMethods(type, container, false);
		AddProperties(type, container);
		AddEvents(type, container);
	}

	/// <summary>
	/// One visibility fragment at most, chosen first-match. When both tested flags hold, a single
	/// combined fragment replaces the two separate ones.
	/// </summary>
	internal static string GetFieldModifiers(__nc555eab45d08845ae9f10d45.__nfcbc1943c493b9c74086aadc field) {
		string modifiers = string.Empty;
		if (field.__n21634cd9cfbd7ab76043c203())
			modifiers += (string)ai.dt();
		else if (field.__n3fb3e410bc35334e3d01728c())
			modifiers += (string)ai.du();
		else if (field.__n3d914f9348c9cc0ff8a79716())
			modifiers += (string)ai.dv();
		else if (field.__n3c7c26748a315cebb2a7217e())
			modifiers += (string)ai.dz();
		else if (field.__nde233c2bbaa1b9383a116b46())
			modifiers += (string)ai.dx();
		else if (field.__n25fc0e7096fc653718202dc3())
			modifiers += (string)ai.dy();

		if (field.__n56fa19135800a265e9c7a7dc() && field.__n15a0a278f5e015f33f6b783f())
			modifiers += (string)ai.ea();
		else {
			if (field.__n15a0a278f5e015f33f6b783f())
				modifiers += (string)ai.dm();
			if (field.__ne11b7559ab8336da8d60c725())
				modifiers += (string)ai.eb();
		}
		return modifiers;
	}
	/// <summary>
	/// Chain like the visibility part of GetFieldModifiers, but its fourth case uses a different
	/// fragment. It is also used to prefix property and event names.
	/// </summary>
	internal static string GetMethodVisibility(__nc555eab45d08845ae9f10d45.__n9a83fe2a670a4ee8ead85b12 method) {
		string visibility = string.Empty;
		if (method.__n21634cd9cfbd7ab76043c203())
			visibility += (string)ai.dt();
		else if (method.__n3fb3e410bc35334e3d01728c())
			visibility += (string)ai.du();
		else if (method.__n3d914f9348c9cc0ff8a79716())
			visibility += (string)ai.dv();
		else if (method.__n3c7c26748a315cebb2a7217e())
			visibility += (string)ai.dw();
		else if (method.__nde233c2bbaa1b9383a116b46())
			visibility += (string)ai.dx();
		else if (method.__n25fc0e7096fc653718202dc3())
			visibility += (string)ai.dy();
		return visibility;
	}
	/// <summary>
	/// Appends to the visibility a static-style fragment and then flags read from the method's
	/// MethodAttributes.
	/// </summary>
	internal static string GetMethodModifiers(__nc555eab45d08845ae9f10d45.__n9a83fe2a670a4ee8ead85b12 method) {
		string modifiers = GetMethodVisibility(method);
		if (method.__n15a0a278f5e015f33f6b783f())
			modifiers += (string)ai.dm();
		MethodAttributes attributes = method.__nc555eab45d08845ae9f10d45();
		// When Final, Virtual and NewSlot (VtableLayoutMask) are all set, the flags are cleared to
		// zero, so neither the Final fragment nor the virtual switch below adds anything.
		if ((attributes & (MethodAttributes.Final|MethodAttributes.Virtual|MethodAttributes.VtableLayoutMask)) == (MethodAttributes.Final|MethodAttributes.Virtual|MethodAttributes.VtableLayoutMask))
			attributes = MethodAttributes.PrivateScope;
		if ((attributes & MethodAttributes.Final) != 0)
		    modifiers += (string)ai.dn();
        // Virtual fragments are skipped when the method's owner is null or passes the test that
        // makes CreateTypeContainer build an Interface.
        if ((attributes & MethodAttributes.Virtual) != 0 && method.__n2f0fd1e89b8de1d57292742e() != null && !method.__n2f0fd1e89b8de1d57292742e().__n90a7b3b525076dc48b30c8d5()) { 
			// Cases by NewSlot and Abstract: neither, NewSlot only, Abstract only, or both.
			// Example: Virtual|NewSlot (0x140) masks to 0x100 and takes the second case.
			switch (attributes & (MethodAttributes.VtableLayoutMask|MethodAttributes.Abstract)) {
				case MethodAttributes.PrivateScope: modifiers += (string)ai.dp(); break;
				case MethodAttributes.VtableLayoutMask: modifiers += (string)ai.dq(); break;
				case MethodAttributes.Abstract: modifiers += (string)ai.dr(); break;
				case (MethodAttributes.VtableLayoutMask|MethodAttributes.Abstract): modifiers += (string)ai.ds(); break;
			}
		}
		return modifiers;

	}
	/// <summary>
	/// Each field label is its modifiers followed by the text from the shared formatter. Every
	/// member kind uses the same formatting option 4.
	/// </summary>
	internal static void AddFields(__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type, __n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e container) {
		__n4e07408562bedb8b60ce05c1.__n084fed08b978af4d7d196a74 fields = new __n4e07408562bedb8b60ce05c1.__n084fed08b978af4d7d196a74();
		foreach (__nc555eab45d08845ae9f10d45.__nfcbc1943c493b9c74086aadc field in type.__n2f0fd1e89b8de1d57292742e()) {
			string text = GetFieldModifiers(field);
			string signature = __nc555eab45d08845ae9f10d45.__ne7ea994b0c5c1a72ce322846.__nc555eab45d08845ae9f10d45((__nc555eab45d08845ae9f10d45.__nd4ea3fc5537ce615543ea44f)field, (__nc555eab45d08845ae9f10d45.__n79e4c3c0d87bcad49c2c4d7d)4);
			text += signature;
			JalveVex.UML.Field item = new JalveVex.UML.Field(text);
			((fields).__nf299791cddd3d6664f667084()).Add(item);
		}
		// The group is sorted by NameComparer and attached only when it is non-empty, so a type
		// without fields gets no empty group.
		if (((fields).__nf299791cddd3d6664f667084()).Count > 0) {
			((fields).__nf299791cddd3d6664f667084()).__ne77b9a9ae9e30b0dbdb6f510(new NameComparer());
			((container).__nf299791cddd3d6664f667084()).Add(fields);
		}
	}

	/// <summary>
	/// The label is the modifiers, a fixed separator, then the formatter's text.
	/// </summary>
	internal static string GetMethodSignature(__nc555eab45d08845ae9f10d45.__n9a83fe2a670a4ee8ead85b12 method) {
		string signature = GetMethodModifiers(method)+(string)ai.dj();
		signature += __nc555eab45d08845ae9f10d45.__ne7ea994b0c5c1a72ce322846.__nc555eab45d08845ae9f10d45((__nc555eab45d08845ae9f10d45.__nd4ea3fc5537ce615543ea44f)method, (__nc555eab45d08845ae9f10d45.__n79e4c3c0d87bcad49c2c4d7d)4);
		return signature;
	}
	internal static void AddMethods(__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type, __n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e container, bool includeSpecial) {
		__n4e07408562bedb8b60ce05c1.__n084fed08b978af4d7d196a74 methods = new __n4e07408562bedb8b60ce05c1.__n084fed08b978af4d7d196a74();
		foreach (__nc555eab45d08845ae9f10d45.__n9a83fe2a670a4ee8ead85b12 method in type.__n084fed08b978af4d7d196a74()) {
			// Methods carrying the SpecialName flag count as special. Such methods are dropped
			// unless includeSpecial is true.
			bool isSpecial = (method.__nc555eab45d08845ae9f10d45() & MethodAttributes.SpecialName) != 0;
			// Callers in this file always pass false through AddMembers, so special-name methods
			// never reach the method group. Their accessors show up under properties and events
			// instead.
			if (!includeSpecial & isSpecial)
				continue;
			JalveVex.UML.Method item = new JalveVex.UML.Method(GetMethodSignature(method));
			((methods).__nf299791cddd3d6664f667084()).Add(item);
		}
		if (((methods).__nf299791cddd3d6664f667084()).Count > 0) {
			((methods).__nf299791cddd3d6664f667084()).__ne77b9a9ae9e30b0dbdb6f510(new NameComparer());
			((container).__nf299791cddd3d6664f667084()).Add(methods);
		}
	}

	/// <summary>
	/// Each property becomes a Property holding one Method per accessor. The property's label is
	/// formatter text prefixed with the first accessor's visibility.
	/// </summary>
	internal static void AddProperties(__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type, __n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e container) {
		__n4e07408562bedb8b60ce05c1.__n084fed08b978af4d7d196a74 properties = new __n4e07408562bedb8b60ce05c1.__n084fed08b978af4d7d196a74();
		foreach (__nc555eab45d08845ae9f10d45.__nf5ca38f748a1d6eaf726b8a4 property in type.__n2f0fd1e89b8de1d57292742e()) {
			bool visibilitySet = false;
			string signature = __nc555eab45d08845ae9f10d45.__ne7ea994b0c5c1a72ce322846.__nc555eab45d08845ae9f10d45((__nc555eab45d08845ae9f10d45.__nd4ea3fc5537ce615543ea44f)property, (__nc555eab45d08845ae9f10d45.__n79e4c3c0d87bcad49c2c4d7d)4);
			var item = new Property(signature);
			// Only the first accessor sets the visibility prefix. If a property has no accessors,
			// its label stays as the bare signature.
			foreach (__nc555eab45d08845ae9f10d45.__nb54c26f3f5dd6a451639c64c accessor in property.__nc555eab45d08845ae9f10d45()) {
				var accessorItem = new JalveVex.UML.Method(GetMethodSignature(accessor.__nc555eab45d08845ae9f10d45));
				if (!visibilitySet) {
					item.__nc9b335b7117a7020bf479c9b(GetMethodVisibility(accessor.__nc555eab45d08845ae9f10d45) + item.__n0ba78da300ddba81a445864b());
					visibilitySet = true;
				}
				((item).__nf299791cddd3d6664f667084()).Add(accessorItem);
			}
			item.State = JalveVex.UML.ObjectState.Changed;
			((properties).__nf299791cddd3d6664f667084()).Add(item);
		}
		if (((properties).__nf299791cddd3d6664f667084()).Count > 0) {
			((properties).__nf299791cddd3d6664f667084()).__ne77b9a9ae9e30b0dbdb6f510(new NameComparer());
			((container).__nf299791cddd3d6664f667084()).Add(properties);
		}
	}
	internal static void AddEvents(__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type, __n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e container) {
		__n4e07408562bedb8b60ce05c1.__n084fed08b978af4d7d196a74 events = new __n4e07408562bedb8b60ce05c1.__n084fed08b978af4d7d196a74();
		// Same pattern as AddProperties, but builds Event containers from the event's accessors.
		foreach (__nc555eab45d08845ae9f10d45.__n9f79908547383a9fa0ad43fd evt in type.__n2f0fd1e89b8de1d57292742e()) {
			bool visibilitySet = false;
			string signature = __nc555eab45d08845ae9f10d45.__ne7ea994b0c5c1a72ce322846.__nc555eab45d08845ae9f10d45((__nc555eab45d08845ae9f10d45.__nd4ea3fc5537ce615543ea44f)evt, (__nc555eab45d08845ae9f10d45.__n79e4c3c0d87bcad49c2c4d7d)4);
			var item = new JalveVex.UML.Containers.Event(signature);
			foreach (__nc555eab45d08845ae9f10d45.__nb54c26f3f5dd6a451639c64c accessor in evt.__nc555eab45d08845ae9f10d45()) {
				var accessorItem = new JalveVex.UML.Method(GetMethodSignature(accessor.__nc555eab45d08845ae9f10d45));
				if (!visibilitySet) {
					item.__nc9b335b7117a7020bf479c9b(GetMethodVisibility(accessor.__nc555eab45d08845ae9f10d45) + item.__n0ba78da300ddba81a445864b());
					visibilitySet = true;
				}
				((item).__nf299791cddd3d6664f667084()).Add(accessorItem);
			}
			item.State = JalveVex.UML.ObjectState.Changed;
			((events).__nf299791cddd3d6664f667084()).Add(item);
		}
		if (((events).__nf299791cddd3d6664f667084()).Count > 0) {
			((events).__nf299791cddd3d6664f667084()).__ne77b9a9ae9e30b0dbdb6f510(new NameComparer());
			((container).__nf299791cddd3d6664f667084()).Add(events);
		}
	}

	/// <summary>
	/// Each element must be castable to the type class in the foreach. Nulls and elements for which
	/// the first test returns true are skipped, and each remaining type is added straight to items
	/// with no namespace grouping.
	/// </summary>
	internal static void AddTypes(JalveVex.UML.UmlObjectsCollection items, __nc555eab45d08845ae9f10d45.__nd4ea3fc5537ce615543ea44f[] types, bool withoutBases, bool withMembers) {
		foreach (__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type in types) {
			if (type == null || type.__n5f11ea058f57e872ca363c7f())
				continue;
			__n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e container = CreateTypeContainer(type, withoutBases);
			container.__n5feceb66ffc86f38d952786c(type);
			container.State = JalveVex.UML.ObjectState.Changed;
			(items).Add(container);
			AddNestedTypes(container, type, withoutBases, withMembers);
			if (withMembers)
				AddMembers(type, container);
		}
	}
	/// <summary>
	/// Bases are always included, and nested types and members are always added here, unlike in
	/// AddTypes.
	/// </summary>
	internal static void FillAssembly(Assembly assembly) {
		__nc555eab45d08845ae9f10d45.__ne7ea994b0c5c1a72ce322846 module = ((assembly).__nf299791cddd3d6664f667084()) as __nc555eab45d08845ae9f10d45.__ne7ea994b0c5c1a72ce322846;
		foreach (__nc555eab45d08845ae9f10d45.__n67df21b268fabeed13b2f2e4 type in module.__nc555eab45d08845ae9f10d45(false)) {
			string namespaceName = type.__nf5ca38f748a1d6eaf726b8a4();
			__n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e container = CreateTypeContainer(type, false);
			container.__n5feceb66ffc86f38d952786c(type);
			container.State = JalveVex.UML.ObjectState.Changed;
			// Types with a null or empty namespace name go straight under the assembly. The others
			// share one Namespace per distinct name.
			if (namespaceName != null && namespaceName != string.Empty) {
				Namespace ns = FindNamespace(assembly, namespaceName);
				if(ns == null) {
					ns = new Namespace(namespaceName);
					ns.State = JalveVex.UML.ObjectState.Changed;
					((assembly).__nf299791cddd3d6664f667084()).Add(ns);
				}
				((ns).__nf299791cddd3d6664f667084()).Add(container);
			}
			else {
				((assembly).__nf299791cddd3d6664f667084()).Add(container);
			}
			// Called after the container has been placed, so nested types and members are attached
			// to the container already in the tree.
			AddNestedTypes(container, type, false, true);
			AddMembers(type, container);
		}
	}
	/// <summary>
	/// Fills the tree, then sets State to Changed on each direct child of the assembly again.
	/// </summary>
	internal static void LoadAssembly(Assembly assembly) {
		FillAssembly(assembly);
		foreach (__n4e07408562bedb8b60ce05c1.__n2f0fd1e89b8de1d57292742e item in ((assembly).__nf299791cddd3d6664f667084())) {
			item.State = JalveVex.UML.ObjectState.Changed;
		}
	}
	/// <summary>
	/// Orders UML objects by name, using string.CompareTo, which is culture-sensitive.
	/// </summary>
	internal class NameComparer : IComparer {
		#region IComparer Members

		public int Compare(object x, object y) {
			var first = x as JalveVex.UML.UmlObject;
			var second = y as JalveVex.UML.UmlObject;
			if (first != null && second != null)
				return first.__n0ba78da300ddba81a445864b().CompareTo(second.__n0ba78da300ddba81a445864b());
			// If either argument is not a UmlObject, the pair counts as equal and the sort keeps
			// no defined order between them.
			return 0;
		}
		#endregion
	}
}

}
