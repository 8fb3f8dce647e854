/*
 * Holds static lookup paths for the code and message of an XML error response, a JSON message
 * path, and two namespace declaration strings that differ only in the amz prefix. The static
 * constructor fills them all once.
 */
namespace sr240k 
{ 
  internal class Vtc 
  { 
    public static string[] R; 
    public static string[] o; 
    public static string[] J; 
    public static string i; 
    public static string W; 
    private Vtc() 
    { 
    } 

    static Vtc() 
    { 
      string[] paths = new string[1]; 
      paths[0] = "/ErrorResponse/Error/Code"; 
      Vtc.R = paths; 
      paths = new string[1]; 
      paths[0] = "/ErrorResponse/Error/Message"; 
      Vtc.o = paths; 
      paths = new string[1]; 
      paths[0] = "/json/Message"; 
      Vtc.J = paths; 
      Vtc.i = "<ns prefix='amz' name='http://www.melmetro.com/ns?AmazonOps/v1/'/>"; 
      Vtc.W = "<ns name='http://www.melmetro.com/ns?AmazonOps/v1/'/>"; 
    } 
  } 
} 
