// Stand-in for HitBuilders.EventBuilder of Google Play services (Xamarin binding). In the binding HitBuilders is a
// class with EventBuilder nested in it; the app imports Android.Gms.Analytics.HitBuilders as a namespace, so here
// it is one. Build gives the event hit's measurement parameters: "&t"=event, "&ec" category, "&ea" action, the
// products as "&pr<n><param>", and the product action's parameters.
using System.Collections.Generic;
using Android.Gms.Analytics.Ecommerce;

namespace Android.Gms.Analytics.HitBuilders
{
	public class EventBuilder : Java.Lang.Object
	{
		readonly Dictionary<string, string> m_parameters = new Dictionary<string, string>();
		readonly List<Product> m_products = new List<Product>();
		ProductAction m_productAction;

		public EventBuilder()
		{
			m_parameters["&t"] = "event";
		}

		public EventBuilder SetCategory(string category)
		{
			m_parameters["&ec"] = category;
			return this;
		}

		public EventBuilder SetAction(string action)
		{
			m_parameters["&ea"] = action;
			return this;
		}

		public EventBuilder AddProduct(Product product)
		{
			m_products.Add(product);
			return this;
		}

		public EventBuilder SetProductAction(ProductAction action)
		{
			m_productAction = action;
			return this;
		}

		public IDictionary<string, string> Build()
		{
			var hit = new Dictionary<string, string>(m_parameters);
			for (int i = 0; i < m_products.Count; i++)
				foreach (var p in m_products[i].Parameters)
					hit["&pr" + (i + 1) + p.Key] = p.Value;
			if (m_productAction != null)
				foreach (var p in m_productAction.Parameters)
					hit[p.Key] = p.Value;
			return hit;
		}
	}
}
