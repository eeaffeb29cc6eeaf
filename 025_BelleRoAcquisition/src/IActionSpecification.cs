namespace BelleRo.Acquisition
{
    /// <summary>
    /// The Specification pattern is useful for determining an action to take based on the relationship of a point to an object. 
    /// </summary>
    internal interface IActionSpecification<TEntity1, TEntity2>
    {
        /// <summary>
        /// Returns whether the action applies to this pair of entities.
        /// </summary>
        bool IsTriggeredAt(TEntity1 entity1, TEntity2 entity2);
    }

    internal static class ExtensionMethods
    {
        /// <summary>
        /// Combines two specifications into one that triggers only when both apply.
        /// </summary>
        public static IActionSpecification<TEntity1, TEntity2> And<TEntity1, TEntity2>
        (this IActionSpecification<TEntity1, TEntity2> s1, IActionSpecification<TEntity1, TEntity2> s2)
        {
            return new AndSpecification<TEntity1, TEntity2>(s1, s2);
        }
    }

    /// <summary>
    /// Specification to be triggered only when both specifications are satisfied at the given entity
    /// </summary>
    internal class AndSpecification<TEntity1, TEntity2> : IActionSpecification<TEntity1, TEntity2>
    {
        private readonly IActionSpecification<TEntity1, TEntity2> Spec1;
        private readonly IActionSpecification<TEntity1, TEntity2> Spec2;

        public AndSpecification(IActionSpecification<TEntity1, TEntity2> s1, IActionSpecification<TEntity1, TEntity2> s2)
        {
            this.Spec1 = s1;
            this.Spec2 = s2;
        }

        public bool IsTriggeredAt(TEntity1 entity1, TEntity2 entity2)
        {
            // A null specification is ignored and the other one decides alone. When both are null
            // it never triggers.
            if( this.Spec1 == null && this.Spec2 == null) 
            {
                //if neither spec exists then they don't own trigger anyway
                return false;
            }
            else if (this.Spec1 == null) 
            {
                //If entity1 is not valid, only consider entity2
                return this.Spec2.IsTriggeredAt(entity1, entity2);
            }
            else if (this.Spec2 == null)
            {
                //If entity2 is not valid, only consider entity1
                return this.Spec1.IsTriggeredAt(entity1, entity2);
            }
            else
            {
                return Spec1.IsTriggeredAt(entity1, entity2) && Spec2.IsTriggeredAt(entity1, entity2);
            }
        }
    }
}
