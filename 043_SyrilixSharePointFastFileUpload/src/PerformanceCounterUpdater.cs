/*
 * Publishes metric values through performance counters in one multi-instance category. Start first
 * rebuilds the category from the metrics added so far, then loops until cancelled: it awaits each
 * metric's value, writes it as the raw value of that metric's counter, then waits one interval.
 * Counters are opened on first use and cached by metric name. Both steps run inside scopes of a
 * static critical section shared by all instances. Metrics should be added before Start, because
 * the category's counters are defined only from the list as it stands then.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using Syrilix.Common;

namespace Syrilix.SharePoint.FastFileUpload
{
	public class PerformanceCounterUpdater
	{
		private readonly string _category;
		private readonly string _categoryDescription;
		private readonly string _instanceName;
		private readonly TimeSpan _interval;
		private readonly IList<IMetric> _metrics = new List<IMetric>();
		/// <summary>
		/// Keyed by metric name, so two metrics with the same name share one counter.
		/// </summary>
		private readonly IDictionary<string, PerformanceCounter> _performanceCounters = new Dictionary<string, PerformanceCounter>();

		private static readonly DominatorCriticalSection _dominatorCriticalSection = new DominatorCriticalSection();

		public PerformanceCounterUpdater(string category, string categoryDescription, string instanceName, TimeSpan interval)
		{
			_category = category;
			_categoryDescription = categoryDescription;
			_instanceName = instanceName;
			_interval = interval;
		}

		public void AddMetric(IMetric metric)
		{
			_metrics.Add(metric);
		}

		public async Task Start(CancellationToken cancellationToken)
		{
			CreateCategory();
			while (!cancellationToken.IsCancellationRequested)
			{
				foreach (var metric in _metrics)
				{
					await UpdatePerformanceCounter(metric);
				}

				// Awaits the interval without blocking the thread; cancellation is only
				// seen once per full pass.
				await Task.Delay(_interval);
			}
		}

		private async Task UpdatePerformanceCounter(IMetric metric)
		{
			using (_dominatorCriticalSection.EnterSub())
			{
				if (!_performanceCounters.ContainsKey(metric.Name))
				{
					// Opened writable under this updater's instance name.
					_performanceCounters.Add(metric.Name, new PerformanceCounter(_category, metric.Name, _instanceName, false));
				}

				var counter = _performanceCounters[metric.Name];
				// The metric is awaited while the critical-section scope is still held.
				counter.RawValue = await metric.GetValue();
			}
		}

		private void CreateCategory()
		{
			using (_dominatorCriticalSection.Enter())
			{
				var counters = new CounterCreationDataCollection();

				foreach (var metric in _metrics)
				{
					counters.Add(new CounterCreationData(metric.Name, metric.Description, PerformanceCounterType.NumberOfItems32));
				}

				if (PerformanceCounterCategory.Exists(_category))
				{
					try
					{
						// Deleting and then recreating makes the category's counter definitions
						// match the current metric list.
						PerformanceCounterCategory.Delete(_category);
					}
					catch (InvalidOperationException)
					{
						// Mono cannot delete a category once one of its counters was opened in this
						// process: the existing category (same metrics) is kept.
						return;
					}
				}

				PerformanceCounterCategory.Create(_category, _categoryDescription,
				                                  PerformanceCounterCategoryType.MultiInstance, counters);
			}
		}
	}
}
