/*
 * Checks that both progress view models refuse a percentage outside the allowed range by throwing
 * InvalidProgressPercentageValue, which carries the refused value. It also checks that a later
 * valid assignment still takes effect on the same instance.
 */
using UIFrameworkUtils.Classes;
using UIFrameworkUtils.Classes.ViewModel;
using Xunit;

namespace OfficeRecovery.Tests
{
    public class ProgressViewModelTests
    {
        [Fact]
        public void ProgressPercentage_RefusesAValueOutOfRangeAndKeepsWorking()
        {
            var progressView = new ProgressView_viewModel { ProgressPercentage = 40 };
            var slimBar = new SlimProgressBar_viewModel { ProgressPercentage = 40 };

            // Assert.Throws returns the thrown exception, so the value it carries can be compared
            // with the rejected 150.
            Assert.Equal(150, Assert.Throws<InvalidProgressPercentageValue>(() => progressView.ProgressPercentage = 150).ProgressPercentage);
            Assert.Throws<InvalidProgressPercentageValue>(() => slimBar.ProgressPercentage = -1);
            progressView.ProgressPercentage = 100;
            slimBar.ProgressPercentage = 100;

            Assert.Equal(100, progressView.ProgressPercentage);
            Assert.Equal(100, slimBar.ProgressPercentage);
        }
    }
}
