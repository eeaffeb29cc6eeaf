/*
 * Accepts each audit message and discards it without writing anything.
 */
namespace SoftMaxPro.ViewController.AuditTrail
{

    using SoftMaxPro.AuditTrail;

    internal class NullAudit : IAudit
    {
        public void Audit(IAuditMessage message)
        {
        }
    }
}
