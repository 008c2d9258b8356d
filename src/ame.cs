/*
 * Binds static delegate fields at run time from metadata tokens of this assembly's manifest
 * module. Each public entry point XORs its int arguments with fixed keys to get real tokens, then
 * resolves a delegate type, a target method or constructor, and a static field through the shared
 * module handle. Static methods are bound directly with Delegate.CreateDelegate. Instance methods
 * and constructors get a small DynamicMethod that forwards its arguments to the target, and the
 * resulting delegate is stored in the field. Two small lookup helpers map int inputs to other
 * ints.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

internal sealed class ame
{
    /// <summary>
    /// Each token argument is XORed with the key for its kind before it is resolved, so callers
    /// pass the real token XOR the key. The type key also decodes the declaring-type tokens in hpu
    /// and hpv.
    /// </summary>
    private const int TypeTokenKey = 898807100;
    private const int MethodTokenKey = 247497492;
    private const int ConstructorTokenKey = 1794854399;
    private const int FieldTokenKey = 147479315;

    /// <summary>
    /// Captured once by the static constructor and used for every resolve call, so all tokens must
    /// come from this assembly's manifest module.
    /// </summary>
    private static ModuleHandle moduleHandle;

    static ame()
    {
        moduleHandle = typeof(ame).Assembly.ManifestModule.ModuleHandle;
    }

    public ame()
    {
    }

    /// <summary>
    /// Switches on the offset from 56. For example, 56 gives 13, 61 (offset 5) gives 0 and 69
    /// (offset 13) gives 1. Any offset not listed, including a negative one, gives -1.
    /// </summary>
    internal static int StateFor(int value)
    {
        switch (value - 56)
        {
            case 0:
                return 13;

            case 2:
                return 5;

            case 4:
                return 3;

            case 5:
                return 0;

            case 7:
                return 8;

            case 10:
                return 2;

            case 11:
                return 14;

            case 13:
                return 1;
        }
        return -1;
    }

    /// <summary>
    /// Returns 11 only for 68; every other input gives -1.
    /// </summary>
    internal static int SelectFlag(int value)
    {
        if (value == 68)
        {
            return 11;
        }
        return -1;
    }

    /// <summary>
    /// Resolves the method without a declaring-type context, unlike hpu, which passes one.
    /// </summary>
    public static void hpt(int delegateTypeToken, int methodToken, int fieldToken)
    {
        RuntimeTypeHandle typeHandle = moduleHandle.ResolveTypeHandle(delegateTypeToken ^ TypeTokenKey);
        RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle(methodToken ^ MethodTokenKey);
        RuntimeFieldHandle fieldHandle = moduleHandle.ResolveFieldHandle(fieldToken ^ FieldTokenKey);
        FieldInfo field = FieldInfo.GetFieldFromHandle(fieldHandle);
        Type delegateType = Type.GetTypeFromHandle(typeHandle);
        MethodInfo method = (MethodInfo)MethodBase.GetMethodFromHandle(methodHandle);

        // A static target is bound directly using the field's own type, not the resolved delegate
        // type.
        if (method.IsStatic)
        {
            field.SetValue(null, Delegate.CreateDelegate(field.FieldType, method));
            return;
        }

        // An instance target gets a forwarder whose first parameter is the receiver, followed by
        // the target's parameters. The receiver is typed by-ref to a value-type declaring type,
        // and object otherwise. For example, a class method (int, string) gives (object, int,
        // string) with count 3.
        ParameterInfo[] parameters = method.GetParameters();
        int count = parameters.Length + 1;
        Type[] parameterTypes = new Type[count];
        parameterTypes[0] = method.DeclaringType.IsValueType ? method.DeclaringType.MakeByRefType() : typeof(object);
        for (int i = 1; i < count; i++)
        {
            parameterTypes[i] = parameters[i - 1].ParameterType;
        }

        // The delegate type is the owner, and skipVisibility is true, so the emitted body may call
        // non-public members.
        DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, method.ReturnType, parameterTypes, delegateType, true);
        ILGenerator il = dynamicMethod.GetILGenerator();
        // Loads the receiver first, then each argument in order. Because i starts at 1, case 0 is
        // never reached, and indexes 4 and up use Ldarg_S with a byte index.
        il.Emit(OpCodes.Ldarg_0);
        for (int i = 1; i < count; i++)
        {
            switch (i)
            {
                case 0:
                    il.Emit(OpCodes.Ldarg_0);
                    break;
                case 1:
                    il.Emit(OpCodes.Ldarg_1);
                    break;
                case 2:
                    il.Emit(OpCodes.Ldarg_2);
                    break;
                case 3:
                    il.Emit(OpCodes.Ldarg_3);
                    break;
                default:
                    il.Emit(OpCodes.Ldarg_S, (byte)i);
                    break;
            }
        }
        // Emits Callvirt when the field is internal (assembly-visible) and a plain Call otherwise.
        il.Emit(field.IsAssembly ? OpCodes.Callvirt : OpCodes.Call, method);
        il.Emit(OpCodes.Ret);

        // The delegate type must match the forwarder's signature, including the leading receiver
        // parameter.
        field.SetValue(null, dynamicMethod.CreateDelegate(delegateType));
    }

    /// <summary>
    /// Same steps as hpt, except the method is resolved in the context of the type named by
    /// declaringTypeToken. This two-argument form of GetMethodFromHandle is what members of generic
    /// types need.
    /// </summary>
    public static void hpu(int delegateTypeToken, int methodToken, int declaringTypeToken, int fieldToken)
    {
        RuntimeFieldHandle fieldHandle = moduleHandle.ResolveFieldHandle(fieldToken ^ FieldTokenKey);
        FieldInfo field = FieldInfo.GetFieldFromHandle(fieldHandle);
        RuntimeTypeHandle typeHandle = moduleHandle.ResolveTypeHandle(delegateTypeToken ^ TypeTokenKey);
        Type delegateType = Type.GetTypeFromHandle(typeHandle);
        MethodInfo method = (MethodInfo)MethodBase.GetMethodFromHandle(
            moduleHandle.ResolveMethodHandle(methodToken ^ MethodTokenKey),
            moduleHandle.ResolveTypeHandle(declaringTypeToken ^ TypeTokenKey));

        if (method.IsStatic)
        {
            field.SetValue(null, Delegate.CreateDelegate(field.FieldType, method));
            return;
        }

        ParameterInfo[] parameters = method.GetParameters();
        int count = parameters.Length + 1;
        Type[] parameterTypes = new Type[count];
        parameterTypes[0] = method.DeclaringType.IsValueType ? method.DeclaringType.MakeByRefType() : typeof(object);
        for (int i = 1; i < count; i++)
        {
            parameterTypes[i] = parameters[i - 1].ParameterType;
        }

        DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, method.ReturnType, parameterTypes, delegateType, true);
        ILGenerator il = dynamicMethod.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        for (int i = 1; i < count; i++)
        {
            switch (i)
            {
                case 0:
                    il.Emit(OpCodes.Ldarg_0);
                    break;
                case 1:
                    il.Emit(OpCodes.Ldarg_1);
                    break;
                case 2:
                    il.Emit(OpCodes.Ldarg_2);
                    break;
                case 3:
                    il.Emit(OpCodes.Ldarg_3);
                    break;
                default:
                    il.Emit(OpCodes.Ldarg_S, (byte)i);
                    break;
            }
        }
        il.Emit(field.IsAssembly ? OpCodes.Callvirt : OpCodes.Call, method);
        il.Emit(OpCodes.Ret);

        field.SetValue(null, dynamicMethod.CreateDelegate(delegateType));
    }

    /// <summary>
    /// Builds a factory delegate whose dynamic method takes exactly the constructor's parameters,
    /// with no receiver slot, so argument indexes start at 0. The constructor token is decoded with
    /// its own key, while the declaring type uses the type key.
    /// </summary>
    public static void hpv(int delegateTypeToken, int constructorToken, int declaringTypeToken, int fieldToken)
    {
        RuntimeTypeHandle typeHandle = moduleHandle.ResolveTypeHandle(delegateTypeToken ^ TypeTokenKey);
        ConstructorInfo constructor = (ConstructorInfo)MethodBase.GetMethodFromHandle(
            moduleHandle.ResolveMethodHandle(constructorToken ^ ConstructorTokenKey),
            moduleHandle.ResolveTypeHandle(declaringTypeToken ^ TypeTokenKey));
        RuntimeFieldHandle fieldHandle = moduleHandle.ResolveFieldHandle(fieldToken ^ FieldTokenKey);
        Type delegateType = Type.GetTypeFromHandle(typeHandle);
        FieldInfo field = FieldInfo.GetFieldFromHandle(fieldHandle);

        ParameterInfo[] parameters = constructor.GetParameters();
        int count = parameters.Length;
        Type[] parameterTypes = new Type[count];
        for (int i = 0; i < count; i++)
        {
            parameterTypes[i] = parameters[i].ParameterType;
        }

        // Returns the constructed declaring type, so the delegate type's return must be compatible
        // with it.
        DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, constructor.DeclaringType, parameterTypes, delegateType, true);
        ILGenerator il = dynamicMethod.GetILGenerator();
        for (int i = 0; i < count; i++)
        {
            switch (i)
            {
                case 0:
                    il.Emit(OpCodes.Ldarg_0);
                    break;
                case 1:
                    il.Emit(OpCodes.Ldarg_1);
                    break;
                case 2:
                    il.Emit(OpCodes.Ldarg_2);
                    break;
                case 3:
                    il.Emit(OpCodes.Ldarg_3);
                    break;
                default:
                    il.Emit(OpCodes.Ldarg_S, (byte)i);
                    break;
            }
        }
        // Newobj consumes the loaded arguments and pushes the new instance, which Ret then
        // returns.
        il.Emit(OpCodes.Newobj, constructor);
        il.Emit(OpCodes.Ret);

        field.SetValue(null, dynamicMethod.CreateDelegate(delegateType));
    }
}
