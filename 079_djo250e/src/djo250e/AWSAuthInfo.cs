using System;
using EvdeFen.Sql;

namespace djo250e{
internal class yMr : Vx, jjA {
private QOP operation;

public void oW(QnF inputs)
{
	
	yCQ.J(inputs);
	operation.Qb();
}

public string Ir()
{
	
	string result = "";
	return result;
}

public void sC(QOP op)
{
	
	this.operation = op;
	EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)this.operation.pD("connection");
	string url = wI.aT(connection.GetConnectionProperty("DataSource"), wI.aT(connection.GetConnectionProperty("URI"), op.bj("URI")));
	string connectionType = wI.aT(op.bj("ConnectionType"), connection.GetConnectionProperty("ConnectionType"));
	yEC provider = ynE.u(connectionType);
	ynE.P(connection, op.QQ(), url);
	if (provider == yMC.k)
	{
		provider = ynE.t(url, connection);
	}
	QnF settings = op.Qr();
	wI.HB(op.QQ(), settings, false);
	string operationName = op.bj("operation");
	yED handler;
	if (provider is yEB)
	{
		handler = ((yEB)provider).om(connection, settings);
	}
	else
	{
		handler = new yMr.Ys();
	}
	handler.TE(connection, op, settings);
	if (wI.au(operationName, "GetOAuthAuthorizationURL"))
	{
		handler.Db(connection, op, settings, this);
	}
	else
	{
		if (wI.au(operationName, "RefreshOAuthAccessToken"))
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
public static void F(QnF inputs)
{
	
	yCQ.L(inputs);
	if (wI.jY(inputs.po("authmode")))
	{
		inputs.sY("authmode", "WEB");
	}
	if (wI.jY(inputs.po("scope")))
	{
		inputs.sY("scope", "https://www.googleapis.com/auth/drive https://www.googleapis.com/auth/devstorage.full_control");
	}
	if (wI.jY(inputs.po("access_type")))
	{
		inputs.sY("access_type", "OFFLINE");
	}
}

public yMr()
{
	
}
public sealed class Ys : yED {
public void TE(EvdeFen.Sql.IDataConnection connection, QOP op, QnF inputs)
{
	
	rQ.M(inputs, connection);
}

public void Db(EvdeFen.Sql.IDataConnection connection, QOP op, QnF inputs, jjA callback)
{
	
	op.CG(new GetUserAuthorizationUrlOperation(), inputs);
}

public void Dp(EvdeFen.Sql.IDataConnection connection, QOP op, QnF inputs, jjA callback)
{
	
	if (!wI.jY(inputs.po("grant_type")) && inputs.po("grant_type").Equals("REFRESH"))
	{
		inputs.sY("GrantType", "REFRESH");
	}
	op.CG(new GetAccessTokenOperation(), inputs);
}

public void Dm(EvdeFen.Sql.IDataConnection connection, QOP op, QnF inputs, jjA callback)
{
	
	this.Dp(connection, op, inputs, callback);
}

public Ys()
{
	
}
}}
}
