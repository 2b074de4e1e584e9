using TorleLin.Helper.Process;
using Xunit;

namespace TorleLin.Tests
{
    public class ProcessHelperTests
    {
        [Fact]
        public void OpenUrlReportsABrowserThatCannotBeLookedUpAsFalse()
        {
            // This machine has no Windows registry, so the browser lookup itself fails.
            Assert.False(ProcessHelper.OpenUrl("http://localhost/"));
        }
    }
}
