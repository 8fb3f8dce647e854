/*
 * Reads the connection and operation context, chooses a storage provider from the connection type,
 * and routes an OAuth request to a handler according to the "operation" value. A provider of type
 * yEB supplies its own handler, and any other provider falls back to the nested Ys handler. Ys
 * sends authorization-URL requests to GetUserAuthorizationUrlOperation, and both refresh and token
 * requests to GetAccessTokenOperation. sC must run before oW because oW uses the stored context.
 */
using System;
using EvdeFen.Sql;

namespace djo250e{
internal class CloudOAuthOperation : IOperation, IRowHandler {
/// <summary>
/// Set only by sC; if oW is called first, this is null and the call fails.
/// </summary>
private OperationContext operation;

public void oW(NamedValues inputs)
{
	
	yCQ.J(inputs);
	operation.Qb();
}

public string Ir()
{
	
	string result = "";
	return result;
}

public void sC(OperationContext op)
{
	
	this.operation = op;
	EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)this.operation.pD("connection");
	string url = TextUtil.aT(connection.GetConnectionProperty("DataSource"), TextUtil.aT(connection.GetConnectionProperty("URI"), op.bj("URI")));
	string connectionType = TextUtil.aT(op.bj("ConnectionType"), connection.GetConnectionProperty("ConnectionType"));
	StorageSource provider = ynE.u(connectionType);
	ynE.P(connection, op.QQ(), url);
	// When the type lookup gives StorageSourceRegistry.k, the provider is looked up again from the
	// url and connection.
	if (provider == StorageSourceRegistry.k)
	{
		provider = ynE.t(url, connection);
	}
	NamedValues settings = op.Qr();
	TextUtil.HB(op.QQ(), settings, false);
	string operationName = op.bj("operation");
	yED handler;
	if (provider is yEB)
	{
		handler = ((yEB)provider).om(connection, settings);
	}
	else
	{
		handler = new CloudOAuthOperation.Ys();
	}
	// TE runs on every handler before any of the three dispatch calls.
	handler.TE(connection, op, settings);
	// Any name other than these two, empty included, is sent to Dp.
	if (TextUtil.au(operationName, "GetOAuthAuthorizationURL"))
	{
		handler.Db(connection, op, settings, this);
	}
	else
	{
		if (TextUtil.au(operationName, "RefreshOAuthAccessToken"))
		{
			handler.Dm(connection, op, settings, this);
		}
		else
		{
			handler.Dp(connection, op, settings, this);
		}
	}
}

/// <summary>Preparations before operation implementation.</summary>
/// <param name="inputs">Represents all the input properties.</param>
public static void F(NamedValues inputs)
{
	
	yCQ.L(inputs);
	// Each of the three keys gets its default only when TextUtil.jY is true for its current value,
	// so values already given are kept.
	if (TextUtil.jY(inputs.po("authmode")))
	{
		inputs.sY("authmode", "WEB");
	}
	if (TextUtil.jY(inputs.po("scope")))
	{
		inputs.sY("scope", "https://www.googleapis.com/auth/drive https://www.googleapis.com/auth/devstorage.full_control");
	}
	if (TextUtil.jY(inputs.po("access_type")))
	{
		inputs.sY("access_type", "OFFLINE");
	}
}

public CloudOAuthOperation()
{
	
}
public sealed class Ys : yED {
public void TE(EvdeFen.Sql.IDataConnection connection, OperationContext op, NamedValues inputs)
{
	
	rQ.M(inputs, connection);
}

public void Db(EvdeFen.Sql.IDataConnection connection, OperationContext op, NamedValues inputs, IRowHandler callback)
{
	
	op.CG(new GetUserAuthorizationUrlOperation(), inputs);
}

public void Dp(EvdeFen.Sql.IDataConnection connection, OperationContext op, NamedValues inputs, IRowHandler callback)
{
	
	// Equals is case-sensitive, so only the exact "REFRESH" is copied into the "GrantType" key.
	if (!TextUtil.jY(inputs.po("grant_type")) && inputs.po("grant_type").Equals("REFRESH"))
	{
		inputs.sY("GrantType", "REFRESH");
	}
	op.CG(new GetAccessTokenOperation(), inputs);
}

public void Dm(EvdeFen.Sql.IDataConnection connection, OperationContext op, NamedValues inputs, IRowHandler callback)
{
	
	// A refresh uses the same path as a token request.
	this.Dp(connection, op, inputs, callback);
}

public Ys()
{
	
}
}}
}
