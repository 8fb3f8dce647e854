using System;
using System.Text;
using EvdeFen.Sql;

namespace djo250e{
internal class AddDocumentOperation : IOperation, yFC {
private OperationContext operation;

/// <summary>Closes and checks-in a document to a document library.</summary>
/// <param name="op">The operation to perform.</param>
public void sC(OperationContext op)
{
	
	this.operation = op;
	FileTransferClient request = new FileTransferClient(this);
	GQy.H(op, request);
	GQy.a("library", op);
	if (TextUtil.i())
	{
		TextUtil.bu(op, null);
		request.jB("UsePlatformHTTPClient=true");
	}
	request.oc(op.bj("library"));
	string file = op.bj("file");
	string name = op.bj("name");
	string comment = GQy.M("comment", op, "");
	if (TextUtil.jY(file))
	{
		throw GjG.B("The local filename cannot be empty.");
	}
	if (TextUtil.jY(name))
	{
		QrG fileService = (QrG)op.pE("file.service");
		try
		{
			name = fileService.bA(file);
		}
		catch (System.IO.IOException ex)
		{
			throw yw.P(ex);
		}
	}
	try
	{
		request.S(file);
		request.k(name, comment);
		GQy.y(op, request);
		op.Cs("result", "true");
		op.Co(new StringBuilder().Append("Successfully added the document to document library ").Append(op.bj("library")).ToString(), null);
	}
	catch (LO ex)
	{
		GQy.k(op, request, ex);
		GQy.u(op, ex);
	}
}

public string Ir()
{
	
	string result = "";
	return result;
}

public void A(string statusCode, string contentType, string direction, string totalBytes, string bytesTransferred, string percentTransferred, string detail, bool cancel)
{
	
}

public void o(string statusCode, string contentType, string direction, long totalBytes, string bytesTransferred, string percentTransferred)
{
	
}

public void K(int errorCode, string message, string detail)
{
	
}

public void W(byte[] buffer, string file, string contentType, string name, bool[] flags)
{
	
	try
	{
		flags[0] = yh.u(this.operation, name, buffer, flags[0]);
	}
	catch (Exception )
	{
	}
}

public AddDocumentOperation()
{
	
}
}}
