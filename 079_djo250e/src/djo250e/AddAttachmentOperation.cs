using System;
using System.Text;
using EvdeFen.Sql;

namespace djo250e{
internal class AddAttachmentOperation : IOperation, IRowSink {
private string siteUrl;

/// <summary>Add an attachment to the item specified in the ID property.</summary>
/// <param name="operation">The operation to perform.</param>
public void sC(OperationContext operation)
{
	
	GQu request = new GQu(this);
	GQy.H(operation, request);
	if (TextUtil.i())
	{
		TextUtil.bu(operation, null);
		request.g("UsePlatformHTTPClient=true");
	}
	string cookies = request.g("HttpCookies");
	if (!TextUtil.jY(cookies))
	{
		request.g(new StringBuilder().Append("HttpCookies=").Append(cookies).ToString());
	}
	string list = operation.bj("list") == null ? "" : operation.bj("list");
	string itemId = operation.bj("itemid") == null ? "" : operation.bj("itemid");
	string file = operation.bj("file") == null ? "" : operation.bj("file").Replace("\\", "/");
	if (!TextUtil.jY(file))
	{
		ID connection = (ID)operation.pD("connection");
		connection.t(VS.t, "AddAttachment");
	}
	try
	{
		this.siteUrl = operation.bj("siteurl");
		if (TextUtil.jY(this.siteUrl))
		{
			throw GjG.u("The field URL is required to have a value in order to execute {1}", new string[]{
				"AddAttachment"
			});
		}
		this.siteUrl = this.siteUrl.EndsWith("/") ? this.siteUrl : this.siteUrl + "/";
		request.kM(this);
		request.x(list);
		request.kU("/soap:Envelope/soap:Body/AddAttachmentResponse/");
		if (operation.pD("stream:content") != null)
		{
			if (TextUtil.jY(operation.bj("filename")))
			{
				throw GjG.B("FileName is required when content is not null");
			}
			file = operation.bj("filename");
			request.q((QVS)operation.pD("stream:content"));
		}
		request.e(true);
		request.x(itemId, file);
	}
	catch (LO ex)
	{
		GQy.k(operation, request, ex);
		GQy.u(operation, ex);
		operation.Cs("Success", "false");
		operation.Cs("URL", null);
		operation.Qb();
	}
	GQy.y(operation, request);
}

public string Ir()
{
	
	string result = null;
	return result;
}

/// <summary>Creates the results based on the response of the request.</summary>
/// <param name="operation">An OperationContext object that represents the information required to execute this operation.</param>
public void YI(OperationContext operation)
{
	
	NamedValues outputs = operation.QU();
	string result = outputs.po("addattachmentresult");
	outputs.pU(false);
	if (TextUtil.jY(result))
	{
		outputs.sY("Success", "false");
	}
	else
	{
		outputs.sY("url", this.siteUrl + result);
		outputs.sY("Success", "true");
	}
	operation.Qb();
}

public AddAttachmentOperation()
{
	
}
}}
