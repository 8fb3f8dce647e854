using System;
using EvdeFen.Sql;
using rxo240o;
using Xunit;

namespace BackEnd.Tests.Excel {
	/// <summary>
	/// Part 068's error records (in the SQL engine): DriverException.Refine wraps an error of the driver and chooses
	/// the behaviour from its kind; Format lists the records newest first.
	/// </summary>
	public class DriverExceptionTests {
		[Theory]
		[InlineData(typeof(fQ), typeof(ErrorBehavior.RefreshOAuth))]
		[InlineData(typeof(hZ), typeof(ErrorBehavior.RefreshCredentialFile))]
		[InlineData(typeof(hB), typeof(ErrorBehavior.RefreshCredential))]
		[InlineData(typeof(hU), null)]
		public void RefineChoosesTheBehaviourFromTheErrorKind(Type errorType, Type behaviourType) {
			hU error = (hU)Activator.CreateInstance(errorType, "E1", "token expired");

			DriverException ex = DriverException.Refine(error, new ErrorRecord(ErrorSource.HTTP, 401, "request failed"));

			Assert.Equal(behaviourType, ex.GetBehavior() == null ? null : ex.GetBehavior().GetType());
			Assert.Equal("token expired", ex.Bottom().Message());
			Assert.Equal("E1", ex.Bottom().FindProperty(ErrorRecord.PRP_EXCEPTION_CODE));
			Assert.Equal("request failed", ex.Top().Message());
		}

		[Fact]
		public void RefineCarriesTheRetrySettings() {
			DriverException ex = DriverException.Refine(new fg("429", "slow down", 1500, 3, null, null), new ErrorRecord(ErrorSource.HTTP, 429, "throttled"));

			ErrorBehavior.Retry retry = Assert.IsType<ErrorBehavior.Retry>(ex.GetBehavior());
			Assert.Equal(1500, retry.retryWaitTimeMs);
			Assert.Equal(3, retry.maximumRequests);
		}

		[Fact]
		public void FormatListsRecordsNewestFirst() {
			DriverException ex = new DriverException(new ErrorRecord(ErrorSource.SQL, "first"));
			DriverException.Refine(ex, new ErrorRecord(ErrorSource.SQL, "second"));

			string text = ex.Format(false);
			Assert.True(text.IndexOf("second") < text.IndexOf("first"));
			Assert.Equal("first", ex.Message);
		}
	}
}
