global using rqo220f;
