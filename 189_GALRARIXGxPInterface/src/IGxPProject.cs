/*
 * Identifies one project by Guid and name, together with a role name.
 */
using System;

namespace GALRARIX.GxPInterface
{
    public interface IGxPProject
    {
        Guid ProjectId { get; set; }
        string ProjectName { get; set; }
        string RoleName { get; set; }
    }
}
