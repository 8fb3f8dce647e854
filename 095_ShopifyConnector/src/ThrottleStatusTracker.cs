/*
 * A query stage that records cost data once and passes every response to the wrapped stage. The
 * first response for which Wt on the currentlyavailable path returns 1 is stored as a ThrottleInfo
 * under QueryCostAndThrottleStatus in the request's state store. CheckThrottle reads it from
 * there, and later responses are only forwarded.
 */
namespace ShopifyConnector
{
	internal class ThrottleStatusTracker : QueryStage, IQueryDecorator
	{

        private readonly QueryStage next;
        private bool queryCostAvailable = false;

        public ThrottleStatusTracker(QueryStage httpResponseProcessor) {
            next = httpResponseProcessor;
        }

        public override void Ev(QueryContext context) {
            Reset(context);
        }

        public override void F(IRequestContext a) {
            RecordThrottleStatus(a);
        }

        public void Reset(QueryContext context) {    
            next.Ev(context);
        }

		public void RecordThrottleStatus(IRequestContext a) {
            // queryCostAvailable is never cleared, so a tracker keeps the figures of the first
            // qualifying response. Reset does not change it.
            if (queryCostAvailable == false) {
                DataRecord response = a.WO();
                if (response.Wt("extensions.cost.throttlestatus.currentlyavailable") == 1)
                {
                    ThrottleInfo throttle = new ThrottleInfo();

                    throttle.availablePoints = StringUtil.xq(response.WJ("extensions.cost.throttlestatus.currentlyavailable"), -1);
                    throttle.restoreRate = StringUtil.R(response.WJ("extensions.cost.throttlestatus.restorerate"), -1);
                    throttle.recordedAt = DateUtil.S().EO();
                    throttle.requestedCost = StringUtil.xq(response.WJ("extensions.cost.requestedquerycost"), -1);

                    StateStoreHelper.SetState(StateStoreHelper.GetStateStore(a), "QueryCostAndThrottleStatus", throttle);

                    queryCostAvailable = true;
                }
			}

			// Forwarding happens whether or not figures were stored, so every response reaches the
			// next stage.
			next.F(a);
		}
  }
}
