/*
 * Estimates a GraphQL query's point cost as a Polynomial by walking the query tree from its root.
 * Each node adds 2 if it is a connection, plus its own cost from the field-cost map, plus the sum
 * of its children's costs. Under an edges node that sum is multiplied by Polynomial(1,1) before
 * being added. PagedBulkQuery compares the result against its budget.
 */
using System;

namespace ShopifyConnector
{
  internal class QueryCostCalculator {
    private readonly GraphQueryWriter query;
    private readonly StringMap cost;
       
    public QueryCostCalculator(GraphQueryWriter query, StringMap cost) {
        this.query = query;
        this.cost = cost;
    }

    public Polynomial Calculate() {
        var cost = Calculate(query.FindQueryRoot());
        return cost;
    }


    private Polynomial Calculate(QueryPathNode current) {
        var cost = new Polynomial(0,0); 

        // handle shopify connections
        if (IsConnection(current)) {
            cost = cost.Add(new Polynomial(2, 0));
        }

        // pluck field cost
        if (this.cost.ContainsKey(current.GetName())) {
            // Costs are parsed with int.Parse, so a non-integer cost in the map throws
            // FormatException.
            cost = cost.Add(new Polynomial(int.Parse((string)this.cost.X(current.GetName())), 0));
        }

        var childCost = new Polynomial(0, 0);

        foreach (QueryPathNode tableOrColumnNode in current.GetChildren())
        {
            childCost = childCost.Add(Calculate(tableOrColumnNode));
        }

        if (current.GetName().Equals("edges")) {
            cost = cost.Add(new Polynomial(1,1).Multiply(childCost));
        } else {
            cost = cost.Add(childCost);
        }

        return cost;
    }


    /// <summary>
    /// A node counts as a connection only when its first child named edges itself has a child named
    /// node.
    /// </summary>
    private  bool IsConnection(QueryPathNode current) {
        bool hasNode = false;
        QueryPathNode edges = null;

        foreach (QueryPathNode child in current.GetChildren())
        {
            if (child.GetName().Equals("edges")) {
                edges = child;
                break;
            }

        }

        if (edges != null) {
            foreach (QueryPathNode child in edges.GetChildren())
            {
                if (child.GetName().Equals("node")) {
                    hasNode = true;
                    break;
                }
            }
        }

        return hasNode;
    }
  }
}
