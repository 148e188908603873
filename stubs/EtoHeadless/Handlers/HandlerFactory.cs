// Stand-in for an Eto platform (no Eto platform package is served): builds one handler class per Eto
// handler interface at run time. The class derives from the headless base class that fits the interface;
// a member the base class has (same name and signature, public) is forwarded to it, every other member goes
// to HeadlessHandler.Dispatch, which keeps properties and returns defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Eto.Drawing;
using Eto.Forms;

namespace Eto.Headless.Handlers
{
  public static class HandlerFactory
  {
    private static readonly object sync = new object();
    private static readonly List<MethodInfo> methods = new List<MethodInfo>();
    private static readonly Dictionary<Type, Func<object>> creators = new Dictionary<Type, Func<object>>();
    private static ModuleBuilder module;

    // the first entry whose interface the handler interface derives from gives the base class
    private static readonly Tuple<Type, Type>[] bases =
    {
      Tuple.Create(typeof(Application.IHandler), typeof(ApplicationHandler)),
      Tuple.Create(typeof(Dialog.IHandler), typeof(DialogHandler)),
      Tuple.Create(typeof(Form.IHandler), typeof(FormHandler)),
      Tuple.Create(typeof(Window.IHandler), typeof(WindowHandler)),
      Tuple.Create(typeof(GridView.IHandler), typeof(GridViewHandler)),
      Tuple.Create(typeof(TreeGridView.IHandler), typeof(TreeGridViewHandler)),
      Tuple.Create(typeof(Grid.IHandler), typeof(GridHandler)),
      Tuple.Create(typeof(TabControl.IHandler), typeof(TabControlHandler)),
      Tuple.Create(typeof(RichTextArea.IHandler), typeof(RichTextAreaHandler)),
      Tuple.Create(typeof(TextArea.IHandler), typeof(TextAreaHandler)),
      Tuple.Create(typeof(RadioButton.IHandler), typeof(RadioButtonHandler)),
      Tuple.Create(typeof(Control.IHandler), typeof(ControlHandler)),
      Tuple.Create(typeof(MenuBar.IHandler), typeof(MenuBarHandler)),
      Tuple.Create(typeof(ContextMenu.IHandler), typeof(ContextMenuHandler)),
      Tuple.Create(typeof(UITimer.IHandler), typeof(UITimerHandler)),
      Tuple.Create(typeof(MessageBox.IHandler), typeof(MessageBoxHandler)),
      Tuple.Create(typeof(CommonDialog.IHandler), typeof(CommonDialogHandler)),
      Tuple.Create(typeof(Clipboard.IHandler), typeof(ClipboardHandler)),
      Tuple.Create(typeof(DataObject.IHandler), typeof(DataObjectHandler)),
      Tuple.Create(typeof(DataFormats.IHandler), typeof(DataFormatsHandler)),
      Tuple.Create(typeof(FixedMaskedTextProvider.IHandler), typeof(FixedMaskedTextProviderHandler)),
      Tuple.Create(typeof(Screen.IScreensHandler), typeof(ScreensHandler)),
      Tuple.Create(typeof(Screen.IHandler), typeof(ScreenHandler)),
      Tuple.Create(typeof(EtoEnvironment.IHandler), typeof(EnvironmentHandler)),
      Tuple.Create(typeof(Graphics.IHandler), typeof(GraphicsHandler)),
      Tuple.Create(typeof(Bitmap.IHandler), typeof(BitmapHandler)),
      Tuple.Create(typeof(Icon.IHandler), typeof(IconHandler)),
      Tuple.Create(typeof(IconFrame.IHandler), typeof(IconFrameHandler)),
      Tuple.Create(typeof(Font.IHandler), typeof(FontHandler)),
      Tuple.Create(typeof(FontFamily.IHandler), typeof(FontFamilyHandler)),
      Tuple.Create(typeof(Fonts.IHandler), typeof(FontsHandler)),
      Tuple.Create(typeof(FormattedText.IHandler), typeof(FormattedTextHandler)),
      Tuple.Create(typeof(Matrix.IHandler), typeof(MatrixHandler)),
      Tuple.Create(typeof(IGraphicsPath), typeof(GraphicsPathHandler)),
      Tuple.Create(typeof(SystemColors.IHandler), typeof(SystemColorsHandler)),
    };

    internal static MethodInfo Method(int index)
    {
      lock (sync)
        return methods[index];
    }

    /// <summary>Creates a handler for the given Eto handler interface.</summary>
    public static object Create(Type handlerInterface) => Creator(handlerInterface)();

    internal static Func<object> Creator(Type handlerInterface)
    {
      lock (sync)
      {
        if (!creators.TryGetValue(handlerInterface, out var creator))
        {
          var type = Build(handlerInterface);
          creator = () => Activator.CreateInstance(type);
          creators[handlerInterface] = creator;
        }
        return creator;
      }
    }

    private static Type BaseFor(Type handlerInterface)
    {
      foreach (var entry in bases)
        if (entry.Item1.IsAssignableFrom(handlerInterface))
          return entry.Item2;
      // An interface that matches no entry in the list still gets a handler on this base, and its
      // members keep properties and return defaults; an Eto platform that has no handler for a
      // widget throws when the widget is created instead.
      return typeof(HeadlessHandler);
    }

    private static Type Build(Type handlerInterface)
    {
      if (module == null)
      {
        var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Eto.Headless.Generated"), AssemblyBuilderAccess.Run);
        module = assembly.DefineDynamicModule("Eto.Headless.Generated");
      }
      var baseType = BaseFor(handlerInterface);
      var name = "Eto.Headless.Generated." + handlerInterface.FullName.Replace('+', '_').Replace('.', '_');
      var type = module.DefineType(name, TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.Sealed, baseType);
      var interfaces = new[] { handlerInterface }.Concat(handlerInterface.GetInterfaces()).Distinct().ToList();
      foreach (var i in interfaces)
        type.AddInterfaceImplementation(i);

      var ctor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes);
      var il = ctor.GetILGenerator();
      il.Emit(OpCodes.Ldarg_0);
      il.Emit(OpCodes.Call, baseType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null));
      il.Emit(OpCodes.Ret);

      var baseMethods = baseType.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.DeclaringType != typeof(object)).ToList();
      var dispatch = typeof(HeadlessHandler).GetMethod("Dispatch", BindingFlags.NonPublic | BindingFlags.Instance);
      var cast = typeof(HeadlessHandler).GetMethod("Cast", BindingFlags.NonPublic | BindingFlags.Static);

      foreach (var i in interfaces)
      {
        foreach (var m in i.GetMethods())
        {
          var parameters = m.GetParameters();
          var method = type.DefineMethod(i.FullName + "." + m.Name,
            MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot,
            CallingConventions.HasThis);
          Type[] genericParameters = Type.EmptyTypes;
          if (m.IsGenericMethodDefinition)
            genericParameters = method.DefineGenericParameters(m.GetGenericArguments().Select(a => a.Name).ToArray());
          Func<Type, Type> map = t => Substitute(t, genericParameters);
          var returnType = map(m.ReturnType);
          var parameterTypes = parameters.Select(p => map(p.ParameterType)).ToArray();
          method.SetReturnType(returnType);
          method.SetParameters(parameterTypes);
          il = method.GetILGenerator();

          var target = FindBase(baseMethods, m);
          if (target != null)
          {
            if (target.IsGenericMethodDefinition)
              target = target.MakeGenericMethod(genericParameters);
            il.Emit(OpCodes.Ldarg_0);
            for (int p = 0; p < parameters.Length; p++)
              il.Emit(OpCodes.Ldarg, (short)(p + 1));
            il.Emit(OpCodes.Call, target);
            il.Emit(OpCodes.Ret);
          }
          else
          {
            int index;
            lock (sync)
            {
              index = methods.Count;
              methods.Add(m);
            }
            var args = il.DeclareLocal(typeof(object[]));
            il.Emit(OpCodes.Ldc_I4, parameters.Length);
            il.Emit(OpCodes.Newarr, typeof(object));
            il.Emit(OpCodes.Stloc, args);
            for (int p = 0; p < parameters.Length; p++)
            {
              var parameterType = parameterTypes[p];
              il.Emit(OpCodes.Ldloc, args);
              il.Emit(OpCodes.Ldc_I4, p);
              il.Emit(OpCodes.Ldarg, (short)(p + 1));
              if (parameterType.IsByRef)
              {
                parameterType = parameterType.GetElementType();
                il.Emit(OpCodes.Ldobj, parameterType);
              }
              il.Emit(OpCodes.Box, parameterType);
              il.Emit(OpCodes.Stelem_Ref);
            }
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldc_I4, index);
            il.Emit(OpCodes.Ldloc, args);
            il.Emit(OpCodes.Call, dispatch);
            // write back ref/out values
            for (int p = 0; p < parameters.Length; p++)
            {
              if (!parameterTypes[p].IsByRef)
                continue;
              var elementType = parameterTypes[p].GetElementType();
              il.Emit(OpCodes.Ldarg, (short)(p + 1));
              il.Emit(OpCodes.Ldloc, args);
              il.Emit(OpCodes.Ldc_I4, p);
              il.Emit(OpCodes.Ldelem_Ref);
              il.Emit(OpCodes.Call, cast.MakeGenericMethod(elementType));
              il.Emit(OpCodes.Stobj, elementType);
            }
            if (returnType == typeof(void))
              il.Emit(OpCodes.Pop);
            else
              il.Emit(OpCodes.Call, cast.MakeGenericMethod(returnType));
            il.Emit(OpCodes.Ret);
          }
          type.DefineMethodOverride(method, m);
        }
      }
      return type.CreateType();
    }

    private static Type Substitute(Type t, Type[] genericParameters)
    {
      if (t.IsGenericParameter && t.DeclaringMethod != null)
        return genericParameters[t.GenericParameterPosition];
      if (t.IsByRef)
      {
        var element = Substitute(t.GetElementType(), genericParameters);
        return element == t.GetElementType() ? t : element.MakeByRefType();
      }
      return t;
    }

    private static MethodInfo FindBase(List<MethodInfo> baseMethods, MethodInfo m)
    {
      var parameters = m.GetParameters();
      foreach (var b in baseMethods)
      {
        if (b.Name != m.Name || b.IsGenericMethodDefinition != m.IsGenericMethodDefinition)
          continue;
        var bp = b.GetParameters();
        if (bp.Length != parameters.Length)
          continue;
        if (m.IsGenericMethodDefinition)
        {
          if (b.GetGenericArguments().Length == m.GetGenericArguments().Length)
            return b;
          continue;
        }
        if (b.ReturnType != m.ReturnType)
          continue;
        bool same = true;
        for (int p = 0; p < bp.Length && same; p++)
          same = bp[p].ParameterType == parameters[p].ParameterType;
        if (same)
          return b;
      }
      return null;
    }
  }
}
