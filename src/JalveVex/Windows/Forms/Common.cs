/*
 * Declares ImageMap, an enum of 115 members with explicit consecutive values from 0 to 114, and
 * PrepareContextMenuHandler, a delegate that takes a menu, a control and a Point and returns bool.
 * Because every member has an explicit number, casting a member gives that fixed integer, so
 * moving lines keeps the values while editing a number changes them. Neither type holds state or
 * logic; the code that uses them decides what the values and the delegate's result mean.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Reflection;
using System.Drawing;
using Microsoft.Win32;
using System.Security;
using Enumerable = System.Collections.IEnumerable;
namespace JalveVex.Windows.Forms{
    /// <summary>
    /// Перечень картинок в ImageList
    /// </summary>
    public enum ImageMap  {
        #region enum ImageMap
        /// <summary>
        /// Value 0 is also the default of any ImageMap field or array element that is never
        /// assigned, so such a slot reads as ThumbnailLoading.
        /// </summary>
        ThumbnailLoading = 0,
        Assembly = 1,
        AssemblyRef = 2,
        AssemblyRefs = 3,
        Class = 4,
        Class_Friend = 5,
        Class_Private = 6,
        Class_Protected = 7,
        Class_Sealed = 8,
        Class_Shortcut = 9,
        Constant = 10,
        Constant_Friend = 11,
        Constant_Private = 12,
        Constant_Protected = 13,
        Constant_Sealed = 14,
        Constant_Shortcut = 15,
        Delegate = 16,
        Delegate_Friend = 17,
        Delegate_Private = 18,
        Delegate_Protected = 19,
        Delegate_Sealed = 20,
        Delegate_Shortcut = 21,
        DialogID = 22,
        Enum = 23,
        EnumItem = 24,
        EnumItem_Friend = 25,
        EnumItem_Private = 26,
        EnumItem_Protected = 27,
        EnumItem_Sealed = 28,
        /// <summary>
        /// Values are not grouped by family: Enum is 23, but Enum_Friend is 29, after the EnumItem
        /// run. Enum has no Private or Shortcut variant, so code that builds names from a suffix
        /// must handle the missing ones.
        /// </summary>
        Enum_Friend = 29,
        Enum_Protected = 30,
        Enum_Sealed = 31,
        Event = 32,
        Event_Friend = 33,
        Event_Private = 34,
        Event_Protected = 35,
        Event_Sealed = 36,
        Exception = 37,
        /// <summary>
        /// Spellings are mixed, as with ExceptionPrivate and Exception_Friend, so a name lookup
        /// such as Enum.Parse must use the exact spelling.
        /// </summary>
        ExceptionPrivate = 38,
        Exception_Friend = 39,
        Exception_Protected = 40,
        Exception_Sealed = 41,
        Field = 42,
        Field_Friend = 43,
        Field_Private = 44,
        Field_Protected = 45,
        Field_Sealed = 46,
        Interface = 47,
        Interface_Friend = 48,
        Interface_Private = 49,
        Interface_Protected = 50,
        Interface_Sealed = 51,
        Method = 52,
        MethodOverload = 53,
        MethodOverload_Friend = 54,
        MethodOverload_Private = 55,
        MethodOverload_Protected = 56,
        MethodOverload_Sealed = 57,
        MethodOverload_Shortcut = 58,
        Method_Friend = 59,
        Method_Private = 60,
        Method_Protected = 61,
        Method_Sealed = 62,
        Module = 63,
        Module_Friend = 64,
        Module_Private = 65,
        Module_Protected = 66,
        Module_Sealed = 67,
        Module_Shortcut = 68,
        Namespace = 69,
        NamespacePrivate = 70,
        NamespaceProtected = 71,
        Namespace_Friend = 72,
        Namespace_Sealed = 73,
        Namespace_Shortcut = 74,
        Object = 75,
        ObjectShortcut = 76,
        Object_Friend = 77,
        Object_Private = 78,
        Object_Protected = 79,
        Object_Sealed = 80,
        Operator = 81,
        Operator_Friend = 82,
        Operator_Private = 83,
        Operator_Protected = 84,
        Operator_Sealed = 85,
        Operator_Shortcut = 86,
        Plugin = 87,
        Properties = 88,
        Properties_Friend = 89,
        Properties_Private = 90,
        Properties_Protected = 91,
        Properties_Sealed = 92,
        Properties_Shortcut = 93,
        Structure = 94,
        Structure_Friend = 95,
        Structure_Private = 96,
        Structure_Protected = 97,
        Structure_Sealed = 98,
        Structure_Shortcut = 99,
        Type = 100,
        Type_Friend = 101,
        Type_Private = 102,
        Type_Protected = 103,
        Type_Sealed = 104,
        Type_Shortcut = 105,
        ValueType = 106,
        ValueTypePrivate = 107,
        ValueType_Friend = 108,
        ValueType_Protected = 109,
        ValueType_Sealed = 110,
        ValueType_Shortcut = 111,
        /// <summary>
        /// These last three members come after the alphabetical run. A new member added after
        /// FolderClosed with value 115 leaves every existing value unchanged.
        /// </summary>
        BrokenReference = 112,
        ResourceFile=113,
        /// <summary>
        /// Highest value, 114. 0 through 114 gives 115 members.
        /// </summary>
        FolderClosed=114
        #endregion enum ImageMap
    }
#region public delegate bool PrepareContextMenuHandler(object menu,object ctl, Point point)
      /// <param name="menu"> контекстное меню</param>
      /// <param name="ctl">  контрол отображения</param>
      /// <param name="point">точка клика в отображении</param>
      /// <returns>если метод возвращает false, то контекстный отображение отменяется</returns>
    public delegate bool PrepareContextMenuHandler(object menu,object ctl, Point point);
#endregion    
    
  
}
