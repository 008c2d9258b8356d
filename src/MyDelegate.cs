/*
 * Declares shared delegate signatures for reuse. The void delegates take zero to five typed
 * parameters or a params array. The returning delegates take zero to three parameters.
 */
using UnityEngine;

///
/// Use This to Declare Delegate so that we stay consistent!!
///
public class MyDelegate
{ 
    public delegate void DelegateVoid();
    public delegate T DelegateReturn<T>();
    public delegate void DelegateVoidSingleParam<T>(T a_param1);
    public delegate void DelegateVoidParamList<T>( params T[] a_list);
    public delegate void DelegateVoidDualParam<T1,T2>(T1 a_param1 , T2 a_param2 );
    public delegate void DelegateVoidTrippleParam<T1, T2, T3>(T1 a_param1, T2 a_param2, T3 a_param3);
    public delegate void DelegateVoidQuadParam<T1, T2, T3, T4>(T1 a_param1, T2 a_param2, T3 a_param3,
        T4 a_param4);

    public delegate void DelegateVoidPentaParam<T1, T2, T3, T4, T5>(T1 a_param1, T2 a_param2, T3 a_param3,
        T4 a_param4, T5 a_param5);



    /// <summary>
    /// The return type comes first among the type parameters, followed by the parameter types; the
    /// dual and triple forms follow the same order.
    /// </summary>
    public delegate T DelegateReturnSingleParam<T,U>(U a_param);
    public delegate T DelegateReturnDualParam<T,T1,T2>(T1 a_param1, T2 a_param2);
    public delegate T DelegateReturnTrippleParam<T,T1,T2,T3>(T1 a_param1, T2 a_param2, T3 a_param3);
}
