using System;
using BelleRo.SharedCode;
using Xunit;

namespace Program.Tests
{
    // The tray host's single-instance rule. The rest of the host is its WPF start and WinForms
    // tray icon, which do not run here.
    public class PellalinHostTests
    {
        [Fact]
        public void OnlyTheFirstClaimOfTheNameWins()
        {
            var name = "PellalinHostTests_" + Guid.NewGuid().ToString("N");

            Assert.True(SingleInstanceHelper.InitializeAsFirstInstance(name));
            Assert.False(SingleInstanceHelper.InitializeAsFirstInstance(name));
        }
    }
}
