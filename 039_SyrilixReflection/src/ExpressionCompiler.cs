/*
 * Builds System.Linq.Expressions lambdas around property accessors, fields, constructors and
 * single-argument instance methods, and compiles them into delegates whose parameters and results
 * are all typed object. Each builder converts every object parameter to the member's real type
 * with Expression.Convert, which unboxes value types on the way in, and converts any result back
 * to object, which boxes them on the way out. The public Make* methods first check the reflected
 * member, then either build the lambda themselves or pass the parameter expression to MakeDelegate
 * or MakeFuncDelegate, which add the typed target and compile. Every call compiles a new delegate;
 * the Fast* wrappers keep the results in SingleItemCache or Cache objects.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    internal static class ExpressionCompiler
    {
        /// <summary>
        /// Returns an Action taking (target, value) that calls the public setter. GetSetMethod with
        /// no arguments returns only a public accessor, so a property with a private setter is
        /// rejected here along with a missing declaring type and an indexed property.
        /// </summary>
        public static Action<object, object> MakeSetterDelegate(PropertyInfo property)
        {
            var setMethod = property.GetSetMethod();
            var declaringType = property.DeclaringType;
            if (declaringType == null)
                throw ErrorHandling.CreateException("The declaring type of property '{0}' is null!", declaringType);

            if (setMethod == null)
                throw ErrorHandling.CreateException(
                    "The property '{0}' on type '{1}' does not have a setter!",
                    property.Name,
                    declaringType);

            var parameters = setMethod.GetParameters();
            // A plain setter takes exactly one parameter, the value; an indexer setter such as
            // this[int] takes the index and then the value, so it has two and is rejected here,
            // leaving it to MakeIndexedSetterDelegate.
            if (parameters.Length > 1)
                throw ErrorHandling.CreateException(
                    "The property '{0}' on type '{1}' is an indexed property!",
                    property.Name,
                    declaringType);

            var valueArgument = Expression.Parameter(typeof(object), "value");
            // The object argument is cast or unboxed to PropertyType each time the delegate runs:
            // a boxed long passed to an int property throws InvalidCastException, and null passed
            // to an int property throws NullReferenceException.
            var convertedValueArgument = Expression.Convert(valueArgument, property.PropertyType);
            return MakeDelegate(setMethod, valueArgument, convertedValueArgument);
        }

        /// <summary>
        /// Wraps a call to method on a target cast to its declaring type, passing argument, which
        /// must be an expression built over parameter; parameter becomes the second lambda
        /// parameter, so the delegate is invoked as (target, value).
        /// </summary>
        private static Action<object, object> MakeDelegate(MethodInfo method, ParameterExpression parameter, Expression argument)
        {
            ErrorHandling.CheckForNull("method", method);
            var declaringType = method.DeclaringType;
            if (declaringType == null)
                throw ErrorHandling.CreateException("The declaring type of method '{0}' is null!", method.Name);

            var target = Expression.Parameter(typeof (object), "target");
            // A target of the wrong type throws InvalidCastException at this cast, while a null
            // target passes the cast and then fails with NullReferenceException when the instance
            // method is called.
            var convertedTarget = Expression.Convert(target, declaringType);
            var methodCall = Expression.Call(convertedTarget, method, argument);
            var toCall = Expression.Lambda<Action<object, object>>(methodCall, target, parameter);
            return toCall.Compile();
        }

        /// <summary>
        /// Returns a Func that takes the target and returns the public getter's result as object.
        /// An indexer's getter takes one or more parameters, so it is rejected here and left to
        /// MakeIndexedGetterDelegate.
        /// </summary>
        public static Func<object, object> MakeGetterDelegate(PropertyInfo property)
        {
            var getMethod = property.GetGetMethod();
            var declaringType = property.DeclaringType;
            if (declaringType == null)
                throw ErrorHandling.CreateException("The declaring type of property '{0}' is null!", property.Name);

            if (getMethod == null)
                throw ErrorHandling.CreateException(
                    "The property '{0}' on type '{1}' does not have a getter!",
                    property.Name,
                    declaringType);

            var parameters = getMethod.GetParameters();
            if (parameters.Length != 0)
                throw ErrorHandling.CreateException(
                    "The property '{0}' on type '{1}' is an indexed property!",
                    property.Name,
                    declaringType);

            return MakeDelegate(getMethod);
        }

        /// <summary>
        /// Getter form of MakeDelegate: calls method with no arguments on the cast target and
        /// converts the result to object, so an int property yields a boxed int.
        /// </summary>
        private static Func<object, object> MakeDelegate(MethodInfo method)
        {
            ErrorHandling.CheckForNull("method", method);
            var declaringType = method.DeclaringType;
            if (declaringType == null)
                throw ErrorHandling.CreateException("The declaring type of method '{0}' is null!", method.Name);

            var target = Expression.Parameter(typeof(object), "target");
            var convertedTarget = Expression.Convert(target, declaringType);
            var methodCall = Expression.Call(convertedTarget, method);
            var convertedMethodCall = Expression.Convert(methodCall, typeof(object));
            var toCall = Expression.Lambda<Func<object, object>>(convertedMethodCall, target);
            return toCall.Compile();
        }

        /// <summary>
        /// Compiles a read of an instance field on a target cast to the declaring type.
        /// Expression.Field with a non-null instance expression throws ArgumentException for a
        /// static field, so static fields go through MakeStaticFieldGetterDelegate instead.
        /// </summary>
        public static Func<object, object> MakeFieldGetterDelegate(FieldInfo field)
        {
            var declaringType = field.DeclaringType;
            if (declaringType == null)
                throw ErrorHandling.CreateException("The declaring type of field '{0}' is null!", field.Name);

            var target = Expression.Parameter(typeof (object), "target");
            var convertedTarget = Expression.Convert(target, declaringType);
            var fieldCall = Expression.Field(convertedTarget, field);
            var convertedFieldCall = Expression.Convert(fieldCall, typeof(object));
            var toCall = Expression.Lambda<Func<object, object>>(convertedFieldCall, target);
            return toCall.Compile();
        }

        public static Func<object> MakeStaticFieldGetterDelegate(FieldInfo field)
        {
            // A null instance expression is how Expression.Field reads a static field; an instance
            // field passed here throws ArgumentException while the expression is built.
            var fieldCall = Expression.Field(null, field);
            var convertedFieldCall = Expression.Convert(fieldCall, typeof(object));
            var toCall = Expression.Lambda<Func<object>>(convertedFieldCall);
            return toCall.Compile();
        }

        /// <summary>
        /// Builds (target, index) =&gt; getter(index) for an indexer, converting index to the type
        /// of the getter's first parameter. Only one index argument is passed, so a getter with two
        /// index parameters fails the argument-count check in Expression.Call. Any failure while
        /// building, including a missing getter or a parameterless getter, is rethrown as one
        /// exception whose text names the property and the declaring type and carries only the
        /// original message text.
        /// </summary>
        public static Func<object, object, object> MakeIndexedGetterDelegate(PropertyInfo property)
        {
            var declaringType = property.DeclaringType;
            if (declaringType == null)
                throw ErrorHandling.CreateException("The declaring type of property '{0}' is null!", property.Name);

            try
            {
                var getterMethod = GetGetMethod(property);

                var indexParameter = Expression.Parameter(typeof (object), "index");
                var convertedIndexParameter = Expression.Convert(indexParameter, GetFirstParameterType(getterMethod));

                return MakeFuncDelegate(getterMethod, indexParameter, convertedIndexParameter);
            }
            catch (Exception ex)
            {
                throw ErrorHandling.CreateException(
                    "Could not create getter delegate for property '{0}' on type '{1}': {2}",
                    property.Name,
                    declaringType,
                    ex.Message);
            }
        }

        private static MethodInfo GetGetMethod(PropertyInfo property)
        {
            var getterMethod = property.GetGetMethod();
            if (getterMethod == null)
                throw ErrorHandling.CreateException("The property does not have a getter!");
            return getterMethod;
        }

        private static MethodInfo GetSetMethod(PropertyInfo property)
        {
            var getterMethod = property.GetSetMethod();
            if (getterMethod == null)
                throw ErrorHandling.CreateException("The property does not have a setter!");
            return getterMethod;
        }

        /// <summary>
        /// Throws instead of returning null, so a getter without parameters is reported through the
        /// catch block of MakeIndexedGetterDelegate.
        /// </summary>
        private static Type GetFirstParameterType(MethodInfo method)
        {
            var parameters = method.GetParameters();
            if (parameters.Length == 0)
                throw ErrorHandling.CreateException("No arguments found for method '{0}'", method.Name);

            return parameters.First().ParameterType;
        }

        /// <summary>
        /// Like the Action-building MakeDelegate, but keeps the call's result, boxes it to object,
        /// and orders the lambda parameters as (target, parameter).
        /// </summary>
        private static Func<object, object, object> MakeFuncDelegate(MethodInfo method, ParameterExpression parameter, Expression argument)
        {
            ErrorHandling.CheckForNull("method", method);
            var declaringType = method.DeclaringType;
            if (declaringType == null)
                throw ErrorHandling.CreateException("The declaring type of method '{0}' is null!", method.Name);

            var target = Expression.Parameter(typeof(object), "target");
            var convertedTarget = Expression.Convert(target, declaringType);
            var methodCall = Expression.Call(convertedTarget, method, argument);
            var convertedMethodCall = Expression.Convert(methodCall, typeof (object));
            var toCall = Expression.Lambda<Func<object, object, object>>(convertedMethodCall, target, parameter);
            return toCall.Compile();
        }

        /// <summary>
        /// Compiles argument =&gt; new T(argument). Single() throws InvalidOperationException
        /// unless the constructor has exactly one parameter, and the object argument is cast or
        /// unboxed to that parameter's type on every call.
        /// </summary>
        public static Func<object, object> MakeOneParameterConstructorCall(ConstructorInfo constructor)
        {
            ErrorHandling.CheckForNull("constructor", constructor);
            var parameters = constructor.GetParameters();
            var parameter = parameters.Single();
            var argumentType = parameter.ParameterType;

            var argument = Expression.Parameter(typeof(object), "argument");
            var convertedArgument = Expression.Convert(argument, argumentType);
            var constructorCall = Expression.New(constructor, convertedArgument);
            var convertedConstructorCall = Expression.Convert(constructorCall, typeof(object));
            var toCall = Expression.Lambda<Func<object, object>>(convertedConstructorCall, argument);
            return toCall.Compile();
        }

        public static Func<object> MakeParameterlessConstructorCall(ConstructorInfo constructor)
        {
            ErrorHandling.CheckForNull("constructor", constructor);

            // Expression.New without arguments needs a constructor that takes no parameters and
            // throws ArgumentException otherwise; the following convert boxes a value-type
            // instance.
            var constructorCall = Expression.New(constructor);
            var convertedConstructorCall = Expression.Convert(constructorCall, typeof(object));
            var toCall = Expression.Lambda<Func<object>>(convertedConstructorCall);
            return toCall.Compile();
        }

        /// <summary>
        /// Compiles (instance, argument) =&gt; instance.method(argument) for the method that
        /// GetMethod finds, converting both objects to the given types and boxing the result.
        /// FastReflection stores these delegates per triple of type, method name and argument type.
        /// </summary>
        public static Func<object, object, object> MakeFunctionCall(Type type, string methodName, Type argumentType)
        {
            var methodToCall = GetMethod(type, methodName, argumentType);
            if (methodToCall == null)
                throw ErrorHandling.CreateException("A method with the signature '{0}({1})' could not be found on type '{2}'", methodName, argumentType, type);

            var instance = Expression.Parameter(typeof(object), "instance");
            var convertedInstance = Expression.Convert(instance, type);

            var argument = Expression.Parameter(typeof(object), "argument");
            var convertedArgument = Expression.Convert(argument, argumentType);

            var call = Expression.Call(convertedInstance, methodToCall, convertedArgument);
            var convertedCall = Expression.Convert(call, typeof(object));
            var toCall = Expression.Lambda<Func<object, object, object>>(convertedCall, instance, argument);
            return toCall.Compile();
        }

        /// <summary>
        /// Looks up a public instance method by name, ignoring case, whose single parameter is
        /// matched against argumentType by the default binder, and returns null when there is none;
        /// asking for "add" with typeof(int) can find a public Add(int).
        /// </summary>
        public static MethodInfo GetMethod(IReflect type, string methodName, Type argumentType)
        {
            return type.GetMethod(methodName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public, null, new[] { argumentType }, null);
        }

        /// <summary>
        /// Builds (instance, index, value) =&gt; setter(index, value) for an indexer, converting
        /// index and value to the setter's first and second parameter types. The setter of a plain
        /// property has only the value parameter, so ElementAt(1) throws, and that failure is
        /// rethrown with the property, the declaring type and the original message text.
        /// </summary>
        public static Action<object, object, object> MakeIndexedSetterDelegate(PropertyInfo property)
        {
            var declaringType = property.DeclaringType;
            if (declaringType == null)
                throw ErrorHandling.CreateException("The declaring type of property '{0}' is null!", property.Name);

            try
            {
                var setterMethod = GetSetMethod(property);
                var parameters = setterMethod.GetParameters();

                var indexParameter = Expression.Parameter(typeof(object), "index");
                var convertedIndexParameter = Expression.Convert(indexParameter, parameters.First().ParameterType);

                var valueParameter = Expression.Parameter(typeof(object), "value");
                var convertedValueParameter = Expression.Convert(valueParameter, parameters.ElementAt(1).ParameterType);

                var instance = Expression.Parameter(typeof (object), "instance");
                var convertedInstance = Expression.Convert(instance, declaringType);

                var methodCall = Expression.Call(convertedInstance, setterMethod, convertedIndexParameter, convertedValueParameter);
                var toCall = Expression.Lambda<Action<object, object, object>>(methodCall, instance, indexParameter, valueParameter);
                return toCall.Compile();
            }
            catch (Exception ex)
            {
                throw ErrorHandling.CreateException(
                   "Could not create setter delegate for property '{0}' on type '{1}': {2}",
                   property.Name,
                   declaringType,
                   ex.Message);
            }
        }
    }
}
