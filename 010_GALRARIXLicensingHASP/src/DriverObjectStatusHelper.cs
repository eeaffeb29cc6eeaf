/*
 * Turns a HASP driver status into the IResult the licensing code checks: StatusOk becomes success
 * with an empty message, and any other status becomes a failure whose message includes that
 * status's enum name.
 */
#region Using Directives

using Aladdin.HASP;

#endregion

namespace GALRARIX.LicensingHASP
{
    internal static class DriverObjectStatusHelper
    {
        internal static IResult ToIResult(this HaspStatus input)
        {
            return new Result(input);
        }

        private sealed class Result : IResult
        {
            public Result(HaspStatus input)
            {
                if (input == HaspStatus.StatusOk)
                {
                    IsOk = true;
                    ErrorMessage = string.Empty;
                    return;
                }

                IsOk = false;
                ErrorMessage = string.Format("HASP driver has reported error {0}.", input);
            }

            public bool IsOk { get; private set; }
            public string ErrorMessage { get; private set; }
        }
    }
}
