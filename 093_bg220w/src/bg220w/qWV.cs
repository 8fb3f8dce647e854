/*
 * File reader that builds a JsonLinesReader over ctb, configures it with '_' and "ldjson", and
 * copies every column mapping into the reader's Y map. After C(true), F keeps type-1 data in
 * buffer instead of passing it to the base class, storing the first exception in ctf, and HB
 * returns the captured bytes.
 */
using System;
using bg220w;
namespace bg220w {
internal class qWV:FileReaderBase
{
public qWV(WGf columns)
{
columnMap=columns;;
}
public override void xl()
{
cte.C("none");;
}
public override FileRowReaderBase xw()
{
JsonLinesReader reader=new JsonLinesReader(this.ctb,false);;
reader.G.D(Wm.F);;
reader.G.O('_');;
reader.G.Q("ldjson");;
reader.G.v(this);;
WGG keys=columnMap.qT();;
while(keys.qR())
{
string key=(string)keys.qp();;
reader.Y.y(key,columnMap.qT(key));;
}
reader.xH();;
return reader;
}
public override void F(int type,long position,int length,byte[] data)
{
if(captureData)
{
try
{
if(type==1&&this.ctf==null)
this.buffer.Q(data);;
}
catch(Exception ex)
{
ctf=ex;;
}
}
else
base.F(type,position,length,data);;
}
public byte[] HB()
{
byte[] data=buffer.X();;
return data;
}
public void C(bool capture)
{
captureData=capture;;
}
private WGf columnMap;
private ByteBuffer buffer=new ByteBuffer();
private bool captureData=false;
}
}
