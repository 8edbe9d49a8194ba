/*
 * Declares callback types for a finished login and a finished payment.
 */
using com.gosu.gosuSDK;

public delegate void OnLoginComplete(BackProfile profile);
public delegate void OnPaymentComplete(CODE_ERROS code);
