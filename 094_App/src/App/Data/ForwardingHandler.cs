/*
 * Base for handlers that wrap another handler: Dispatch passes each non-null operation to the
 * subclass's Handle, and GetInner returns the wrapped handler.
 */
using System;

namespace App.Data{
  internal abstract class ForwardingHandler<TContext>:IHandler<TContext>
  {
    private IHandler<TContext> inner;
    protected abstract void Handle<I>(IOperation<I,TContext> operation);
    public ForwardingHandler(IHandler<TContext> handler){
      inner=handler;
    }
    public void Dispatch<N>(IOperation<N,TContext> operation){
      try{
        bool isNull=(operation==null);
        // A null operation returns quietly, without calling Handle or throwing.
        if(isNull){

        }else{
          Handle<N>(operation);
        }
      }catch(Exception){
        throw;
      }
    }
    public IHandler<TContext> GetInner(){
      var handler=inner;
      return handler;
    }
  }
}
