/*
 * Values that describe browser tree nodes: NodeFlags members are distinct bits, so they can be
 * OR-combined, and NodeType numbers each kind of node from 0 to 24.
 */
namespace JalveVex.Windows.Forms
{
 public enum NodeFlags : int
 {
  None = 0,
  Excluded = 1,
  Substituted = 2,
  Bold = 4,
 }

 public enum NodeType : int
 {
  Unknown = 0,
  BasesInterfaces = 1,
  NotFound = 2,
  Assembly = 3,
  CustomAttribute = 4,
  Module = 5,
  Namespace = 6,
  Class = 7,
  Interface = 8,
  Field = 9,
  Constructor = 10,
  Method = 11,
  Property = 12,
  Event = 13,
  Attribute = 14,
  ResourceFolder = 15,
  Resource = 16,
  ReferencesFolder = 17,
  AsmReference = 18,
  ModuleReference = 19,
  TypeReference = 20,
  FieldReference = 21,
  MethodReference = 22,
  NotLoaded = 23,
  Project = 24,
 }
}
