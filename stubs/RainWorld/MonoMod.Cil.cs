// Stand-in for MonoMod.Cil: IL edits over Mono.Cecil's view of Lib.Harmony's instructions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using Mono.Cecil.Cil;
using Code = Mono.Cecil.Cil.Code;
using Emit = System.Reflection.Emit;

namespace MonoMod.Cil;

public enum MoveType { AfterLabel }

public class ILContext(IEnumerable<CodeInstruction> codes) : List<CodeInstruction>(codes)
{
    public delegate void Manipulator(ILContext il);
}

public class ILCursor(ILContext context)
{
    static readonly Dictionary<string, OpCode> opcodes = typeof(OpCodes).GetFields().Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Name);
    int index;

    public bool TryGotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
    {
        for (int i = index; i + predicates.Length <= context.Count; i++)
            if (predicates.Select((predicate, j) => predicate(Cecil(context[i + j]))).All(match => match))
            {
                index = i;
                return true;
            }
        return false;
    }

    static Instruction Cecil(CodeInstruction code)
    {
        Instruction instr = Instruction.Create(OpCodes.Nop);
        instr.OpCode = opcodes[code.opcode.Name];
        instr.Operand = code.operand;
        return instr;
    }

    public ILCursor Emit(OpCode opcode) => Insert(new CodeInstruction((Emit.OpCode)typeof(Emit.OpCodes).GetField(opcode.Code.ToString()).GetValue(null)));
    public ILCursor EmitDelegate<T>(T action) where T : Delegate => Insert(CodeInstruction.CallClosure(action));

    // after the labels: branches to the next instruction run the new code
    ILCursor Insert(CodeInstruction code)
    {
        context.Insert(index, code);
        context[++index].MoveLabelsTo(code);
        return this;
    }
}

public static class ILPatternMatchingExt
{
    public static bool MatchLdcR4(this Instruction instr, float value) => instr.OpCode == OpCodes.Ldc_R4 && (float)instr.Operand == value;
    public static bool MatchLdfld<T>(this Instruction instr, string name) => instr.OpCode == OpCodes.Ldfld && instr.Operand is FieldInfo field && field.DeclaringType == typeof(T) && field.Name == name;
    public static bool MatchLdelemRef(this Instruction instr) => instr.OpCode == OpCodes.Ldelem_Ref;
    /// <summary>
    /// Only ldarg.0 to ldarg.3 and ldloc.0 to ldloc.3 match in this stub, so an index of 4 or more
    /// always fails, while MonoMod's matchers also accept the ldarg.s, ldarg, ldloc.s and ldloc
    /// forms.
    /// </summary>
    public static bool MatchLdarg(this Instruction instr, int index) => index < 4 && instr.OpCode.Code == Code.Ldarg_0 + index;
    public static bool MatchLdloc(this Instruction instr, int index) => index < 4 && instr.OpCode.Code == Code.Ldloc_0 + index;
}
