// Stand-in for MonoMod.RuntimeDetour: hooks done by Lib.Harmony.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using HarmonyLib;
using MonoMod.Cil;
using static System.Linq.Expressions.Expression;

namespace MonoMod.RuntimeDetour;

public class Hook
{
    static readonly Harmony harmony = new("MonoMod");
    static readonly Dictionary<MethodBase, List<Delegate>> hooks = new(), edits = new();
    [ThreadStatic] static MethodBase passing;
    static object discarded;

    /// <summary>
    /// This constructor hooks at once and keeps no handle to undo it, unlike MonoMod's Hook, which
    /// removes its detour when disposed.
    /// </summary>
    public Hook(MethodBase from, MethodInfo to) => On(from, to.CreateDelegate(GetDelegateType(to.GetParameters().Select(p => p.ParameterType).Append(to.ReturnType).ToArray())));

    public static void On(MethodBase method, Delegate hook) => Chain(method, hooks).Add(hook);

    // by HookGen's naming, On.X.orig_Y is the orig of X.Y
    public static void On(Delegate hook)
    {
        Type orig = hook.GetType().GetGenericArguments()[0];
        On((MethodBase)orig.Assembly.GetType(orig.DeclaringType.FullName.Substring(3)).GetMember(orig.Name == "orig_ctor" ? ".ctor" : orig.Name.Substring(5))[0], hook);
    }

    public static void IL(MethodBase method, ILContext.Manipulator edit)
    {
        Chain(method, edits).Add(edit);
        harmony.Patch(method);
    }

    static List<Delegate> Chain(MethodBase method, Dictionary<MethodBase, List<Delegate>> of)
    {
        if (!hooks.ContainsKey(method))
        {
            hooks[method] = new();
            edits[method] = new();
            harmony.Patch(method, new HarmonyMethod(typeof(Hook), method is MethodInfo info && info.ReturnType != typeof(void) ? nameof(Prefix) : nameof(PrefixVoid)), transpiler: new HarmonyMethod(typeof(Hook), nameof(Transpiler)));
        }
        return of[method];
    }

    static bool PrefixVoid(MethodBase __originalMethod, object __instance, object[] __args) => Prefix(__originalMethod, __instance, __args, ref discarded);

    static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args, ref object __result)
    {
        if (passing == __originalMethod)
        {
            passing = null;
            return true;
        }
        __result = Run(__originalMethod, hooks[__originalMethod].Count - 1, __originalMethod.IsStatic ? __args : __args.Prepend(__instance).ToArray());
        return false;
    }

    // the hook at index, with an orig that runs the one below or the method itself
    static object Run(MethodBase method, int index, object[] args)
    {
        bool isStatic = method.IsStatic;
        if (index < 0)
        {
            passing = method;
            return method.Invoke(isStatic ? null : args[0], isStatic ? args : args.Skip(1).ToArray());
        }
        var hook = hooks[method][index];
        var invoke = hook.GetType().GetGenericArguments()[0].GetMethod("Invoke");
        var parameters = invoke.GetParameters().Select(p => Parameter(p.ParameterType)).ToArray();
        Expression call = Invoke(Constant((Func<object[], object>)(a => Run(method, index - 1, a))), NewArrayInit(typeof(object), parameters.Select(p => Convert(p, typeof(object)))));
        var orig = Lambda(invoke.DeclaringType, invoke.ReturnType == typeof(void) ? call : Convert(call, invoke.ReturnType), parameters).Compile();
        return hook.DynamicInvoke(args.Prepend(orig).ToArray());
    }

    static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, MethodBase original)
    {
        var context = new ILContext(instructions);
        foreach (ILContext.Manipulator edit in edits[original])
            edit(context);
        return context;
    }
}
