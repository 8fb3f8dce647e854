/*
 * View model for an action button with a status text and a success flag. The manual action runs
 * asynchronously through delegate BeginInvoke. It is wrapped so that any exception lands in a
 * LinkButtonContext instead of escaping. The completion callback updates the properties unless
 * that run was cancelled. The auto action runs synchronously on the caller's thread.
 * LinkButtonChanged is raised after each state change so the view can refresh.
 */
using System;
using System.Threading;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Diagnostics;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI
{
	public class LinkButtonViewModel
	{
		//--- Sizes ---
		private const int MAX_LINKBUTTON_MESSAGE_LENGTH = 300;

		//--- Data Members ---
		private readonly Action<LinkButtonContext> _manualLinkButtonAction;
		private readonly Action _autoLinkButtonAction;
		/// <summary>
		/// Returns whether the button should be visible; consulted by Invalidate and
		/// SetDynamicVisibility.
		/// </summary>
		private readonly Func<bool> _setDynamicVisibility;
		/// <summary>
		/// Remembers the last asynchronous run so a new start can cancel it; its AsyncState is that
		/// run's context.
		/// </summary>
		private IAsyncResult _asyncResult;
		private readonly string _actionName;

		//--- Properties ---
		public ICommand LinkButtonCommand { get; private set; }
		public IProperty<string> LinkButtonText { get; private set; }
		public IProperty<bool?> HasFinishedSuccessful { get; private set; }
		public ValidatorMessageType ShowMessageType { get; private set; }
		public bool SupportsManualExecution => _manualLinkButtonAction != null;
		public bool SupportsAutoExecution => _autoLinkButtonAction != null;
		public bool SupportsDynamicVisibility => _setDynamicVisibility != null;

		//--- Events --
		public event EventHandler LinkButtonChanged;

		//--Constructor--
		internal LinkButtonViewModel(
			Action autoLinkButtonAction,
			Action manualLinkButtonAction,
			string title,
			string description,
			string actionName,
			ValidatorMessageType validatorMessageType = ValidatorMessageType.All,
			Func<bool> setDynamicVisibility = null) {
			if(setDynamicVisibility != null) {
				_setDynamicVisibility = setDynamicVisibility;
			}
			if(manualLinkButtonAction != null) {
				// Stores a wrapper that runs the given action and records its outcome in the
				// context.
				_manualLinkButtonAction = context => Action(context, manualLinkButtonAction);
			}
			if(autoLinkButtonAction != null) {
				_autoLinkButtonAction = autoLinkButtonAction;
			}
			ShowMessageType = validatorMessageType;
			// Without a manual action the command passes null, and StartLinkButtwonWorker returns
			// at once.
			LinkButtonCommand = new Command(title, description, () => StartLinkButtonWorker(_manualLinkButtonAction));
			LinkButtonText = new Property<string>("Operation", "Shows the current operatioon execution state") { Value = "Not yet executed", IsVisible = false };
			HasFinishedSuccessful = new Property<bool?>("Has finished successful", "Shows if operation has been successfully executed.");
			LinkButtonCommand.IsVisible = SupportsManualExecution;
			_actionName  = actionName;
		} // Constructor

		//--- Methods ---
		private void OnLinkButtonChanged() {
			if (LinkButtonChanged == null) {
				return;
			}
			LinkButtonChanged(this, new EventArgs());
		}

		private void StartLinkButtonWorker(Action<LinkButtonContext> operation) {
			if (operation == null) {
				return;
			}
			Logger.Write(LoggingLevel.DEBUG, "({0}) Starting {1} thread...", Thread.CurrentThread.ManagedThreadId, _actionName);
			// The button is hidden and the success flag cleared while the action runs.
			LinkButtonCommand.IsVisible = false;
			HasFinishedSuccessful.Value = null;
			LinkButtonText.Value = $"Executing {_actionName}...";
			OnLinkButtonChanged();
			// A still-running earlier run is not stopped; its completion callback checks Cancelled
			// on its own context and skips updating the properties.
			if (_asyncResult != null && !_asyncResult.IsCompleted) {
				((LinkButtonContext)_asyncResult.AsyncState).Cancel();
			}
			var context = new LinkButtonContext();
			// The context is both the argument and the AsyncState, so LinkButtonComplete reads the
			// result from the same object. The callback runs on a thread-pool thread, so
			// properties and the event are updated off the caller's thread.
			_asyncResult = operation.BeginInvoke(context, LinkButtonComplete, context);
			Logger.Write(LoggingLevel.DEBUG, "({0}) {1} thread started.", Thread.CurrentThread.ManagedThreadId, _actionName);
		}

		private void LinkButtonComplete(IAsyncResult result) {
			// Visibility is restored even for a cancelled run.
			LinkButtonCommand.IsVisible = SupportsManualExecution;
			var context = (LinkButtonContext)result.AsyncState;
			if(!context.Cancelled) {
				UpdateProperties(context);
			}
			OnLinkButtonChanged();
		}

		private void UpdateProperties(LinkButtonContext context) {
			// A null result means success; the button then stays hidden.
			if(context.LinkButtonResult == null) {
				LinkButtonCommand.IsVisible = false;
				HasFinishedSuccessful.Value = true;
				LinkButtonText.Value = $"{_actionName} succeeded";
				return;
			}
			LinkButtonCommand.IsVisible = SupportsManualExecution;
			HasFinishedSuccessful.Value = false;
			var description = string.Empty;

			if(SupportsManualExecution) {
				// The "failed" prefix is added only when manual execution is supported.
				description = $"{_actionName} failed: ";
			}

			var detail = context.LinkButtonResult.Message;
			if(detail.Length > MAX_LINKBUTTON_MESSAGE_LENGTH) {
				// A 450-character message becomes its first 300 characters plus "...".
				detail = detail.Substring(0, MAX_LINKBUTTON_MESSAGE_LENGTH) + "...";
			}
			LinkButtonText.Value = description + detail;
		}

		private static void Action(LinkButtonContext context, Action Action) {
			try {
				Action();
			} catch(Exception exception) {
				Logger.LogException(exception);
				// Logs the full exception but stores only the innermost cause after unwrapping
				// ApiCallException wrappers; a null result signals success.
				for (; (exception is ApiCallException) && (exception.InnerException != null); exception = exception.InnerException) {
				}
				context.LinkButtonResult = exception;
				return;
			}
			context.LinkButtonResult = null;
		}

		internal void Invalidate() {
			LinkButtonCommand.IsVisible = SupportsManualExecution;
			if(SupportsDynamicVisibility) {
				// The dynamic callback, when present, overrides the visibility set just above.
				LinkButtonCommand.IsVisible = _setDynamicVisibility();
			}
			HasFinishedSuccessful.Value = null;
			LinkButtonText.Value = string.Empty;
			OnLinkButtonChanged();
		}

		/// <summary>
		/// Failures show the full exception message, untruncated, and the button visibility is left
		/// unchanged.
		/// </summary>
		public void AutoAction() {
			if (_autoLinkButtonAction == null) {
				return;
			}
			try {
				_autoLinkButtonAction();
			}
			catch (Exception exception) {
				Logger.LogException(exception);
				HasFinishedSuccessful.Value = false;
				LinkButtonText.Value = exception.Message;
				OnLinkButtonChanged();
				return;
			}
			HasFinishedSuccessful.Value = true;
			LinkButtonText.Value = "";
			OnLinkButtonChanged();
		}

		/// <summary>
		/// Gives the same answer as SupportsDynamicVisibility.
		/// </summary>
		public bool DynamicVisibilityEnabled() {
			return _setDynamicVisibility != null;
		}

		/// <summary>
		/// Call this only when DynamicVisibilityEnabled is true, since it invokes the callback
		/// directly.
		/// </summary>
		public bool SetDynamicVisibility() {
			return _setDynamicVisibility();
		}

	} // class LinkButtonViewModel
} // namespace Syrilix.Data.Synchronization.UI
