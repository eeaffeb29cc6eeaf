using System;

namespace GALRARIX.Workflow.Annotations
{
  /// <summary>
  /// Can be placed on methods, properties, fields and parameters only, not on types.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  public sealed class NotNullAttribute : Attribute
  {
  }

  /// <summary>
  /// IS_TRUE = 是真的，bool
  /// IS_FALSE = 是假的，bool
  /// IS_NULL = 是null
  /// IS_NOT_NULL = 不是null
  /// </summary>
  public enum AssertionConditionType
  {
    /// <summary>
    /// 该值必须为true
    /// </summary>
    IS_TRUE = 0,

    /// <summary>
    /// 该值必须为false
    /// </summary>
    IS_FALSE = 1,

    /// <summary>
    /// 该值必须为null
    /// </summary>
    IS_NULL = 2,

    /// <summary>
    /// 该值不能为null。
    /// </summary>
    IS_NOT_NULL = 3
  }

  /// <summary>
  /// CollectionAccessType
  /// </summary>
  [Flags]
  public enum CollectionAccessType
  {
    /// <summary>
    /// 什么也不表示
    /// </summary>
    None = 0,

    /// <summary>
    /// 只读
    /// </summary>
    Read = 1 << 0,

    /// <summary>
    /// Bit value 2, which UpdatedContent also contains.
    /// </summary>
    ModifyExistingContent = 1 << 1,

    // 更新内容
    UpdatedContent = (1 << 1) | (1 << 2),
  }

  [Flags]
  public enum ImplicitUseKindFlags
  {
    /// <summary>
    /// Enum members may refer to members declared later. This evaluates to 1 | 2 | 4 = 7.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

    /// <summary>
    /// Only entity marked with attribute considered used
    /// </summary>
    Access = 1 << 0,

    /// <summary>
    /// Indicates implicit assignment to a member
    /// </summary>
    Assign = 1 << 1,

    /// <summary>
    /// Indicates implicit instantiation of a type with fixed constructor signature.
    /// That means any unused constructor parameters won't be reported as such.
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 1 << 2,

    /// <summary>
    /// Indicates implicit instantiation of a type
    /// </summary>
    InstantiatedNoFixedConstructorSignature = 1 << 3
  }

  [Flags]
  public enum ImplicitUseTargetFlags
  {
    /// <summary>
    /// Equals Itself, value 1, so only the marked entity counts as used and its members do not.
    /// </summary>
    Default = Itself,

    Itself = 1 << 0,

    /// <summary>
    /// Members of entity marked with attribute are considered used
    /// </summary>
    Members = 1 << 1,

    /// <summary>
    /// Entity marked with attribute and all its members considered used
    /// </summary>
    WithMembers = Itself | Members
  }
}
