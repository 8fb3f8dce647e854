/*
 * Returns concurrency limits for a connection from a static cache keyed by a connection property,
 * the application id or a placeholder, the endpoint and an optional criteria suffix. On a miss, a
 * governance operation runs under a shared lock with this object as receiver, so fG fills the
 * instance's limits before they are cached.
 */
using System;




using EvdeFen.Sql;


namespace dno220X {
	internal class BBi: OperationBase, IRowReceiver {

		

		private static object cacheLock = new object();

		private static fzv<string, Bqf> limitCache = new fzv<string, Bqf>();

		

		private Bqf limits = new Bqf();

		private qGG keyBuilder = new qGG();

		

		public Bqf x(qAx request, qKl criteria) {

			csz = (GA)request.DI("connection");

			keyBuilder.A(0);

			string endpoint = Bqq.W(csz);

			string suffix = criteria.sY("");

			keyBuilder.su(csz.GetConnectionProperty(Bnw.c)).su("|");

			if (!xG.AI(csz.GetConnectionProperty(Bnw.m))) {

				keyBuilder.su(csz.GetConnectionProperty(Bnw.m));

			}

			else {

				keyBuilder.su("YOUR_APPLICATION_ID");

			}

			keyBuilder.su("|").su(endpoint);

			if (!xG.AI(suffix)) {

				keyBuilder.su("|").su(suffix);

			}

			string cacheKey = keyBuilder.ToString();

			if (!limitCache.ContainsKey(cacheKey)) {

				lock (cacheLock) {

					if (!limitCache.ContainsKey(cacheKey)) {

						try {

							this.S(new IntegrationGovernanceOperation(), request, criteria, this);

							limitCache.d(cacheKey, limits);

						}

						catch (Exception ex) {

							// A permission error is cached as limit type BadRole so later calls
							// skip the request; other failures cache nothing.
							if (xG.kS(ex).Contains("Your role does not give you permission")) {

								limits.csw = "BadRole";

								limitCache.d(cacheKey, limits);

							}

						}

					}

				}

			}

			Bqf result = limitCache.p(cacheKey);

			return result;

		}

		

		public void fG(qKl k) {

			limits.E = xG.RX(k.sY("integrationconcurrencylimit"), -1);

			limits.csw = k.sY("limittype");

		}

		

	}

}
