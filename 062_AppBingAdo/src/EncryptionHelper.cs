/*
 * Pads a key of up to 16 characters to exactly 16 with spaces, then drives a SymmetricCipher call
 * sequence. Encrypt returns a converted string and Decrypt returns raw bytes. Cipher failures are
 * rethrown as plain Exceptions carrying the inner message.
 */
using System;
namespace App.BingAdo
{
internal class EncryptionHelper {
  private static KeyScheduleTable arr = new KeyScheduleTable();
  public static string Encrypt(string a,byte[] c){  //encrypt
   SymmetricCipher d;
   byte[] e,f;
   string i;
   // A key of exactly 16 characters passes unchanged; longer keys fail before any cipher work.
   if(a.Length>16)
   {
    throw new Exception("The password of encrypt should be less than 16 bit.");
   }
   if(a.Length<16)
   {
    // For example, "abc" gains 13 trailing spaces.
    a=a.PadRight(16);
   }
   try
   {
    d=new SymmetricCipher();
    e=ConversionHelper.mE(a,"utf-8");
    d.c(e,0,e.Length);
    d.P(1);
    d.r(0);
    d.b(c);
    d.M();
    f=d.t();
    i=ConversionHelper.ms(f);
   }
   catch(Exception h)
   {
    throw new Exception("Unable to decrypt value: "+h.Message);
   }
   return i;
  }
  public static byte[] Decrypt(string a,string c){ //decrypt
   SymmetricCipher d;
   byte[] e,h;
   if(a.Length>16)
   {
    throw new Exception("The password of decrypt should be less than 16 bit.");
   }
   if(a.Length<16)
   {
    a=a.PadRight(16);
   }
   try
   {
    d=new SymmetricCipher();
    d.P(1);
    d.r(0);
    // Unlike Encrypt, the padded key string is passed directly, not converted to bytes first.
    d.y(a);
    d.b(ConversionHelper.mp(c));
    d.y();
    e=d.t();
    h=e;
   }
   catch(Exception f)
   {
    throw new Exception("Unable to decrypt value: "+f.Message);
   }
   return h;
  }
  public static string PadPassword(string a,char c,int d){  //filling
   string e=a;
   // Input already at or beyond length d is returned unchanged; ("ab",'0',4) gives "ab00".
   for(int f=a.Length;f<d;f++)
   {
    e=e+c;
   }
   return e;
  }
 }
}
