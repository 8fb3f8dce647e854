/*
 * Holds fixed lookup paths for the error code and message of an XML ErrorResponse and for a
 * message in JSON input, plus two namespace declarations. The static constructor assigns them all
 * once, before any field can be read.
 */
namespace sr240k 
{ 
  internal class AwsErrorPaths 
  { 
    public static string[] R; 
    public static string[] o; 
    public static string[] J; 
    public static string i; 
    public static string W; 
    private AwsErrorPaths() 
    { 
    } 

    static AwsErrorPaths() 
    { 
      string[] paths = new string[1]; 
      paths[0] = "/ErrorResponse/Error/Code"; 
      AwsErrorPaths.R = paths; 
      paths = new string[1]; 
      paths[0] = "/ErrorResponse/Error/Message"; 
      AwsErrorPaths.o = paths; 
      paths = new string[1]; 
      paths[0] = "/json/Message"; 
      AwsErrorPaths.J = paths; 
      AwsErrorPaths.i = "<ns prefix='amz' name='http://www.melmetro.com/ns?AmazonOps/v1/'/>"; 
      AwsErrorPaths.W = "<ns name='http://www.melmetro.com/ns?AmazonOps/v1/'/>"; 
    } 
  } 
} 
