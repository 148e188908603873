# Runs in a script's scope before a traced run: defines the trace function that reports the
# scope's own frames to the host tracer (__pynet_tracer__) with the code id (__id__).
import sys as __pynet_trace_sys__
import threading as __pynet_trace_threading__
import traceback as __pynet_trace_traceback__


def __pynet_trace__(frame, event, arg, __globals__=globals()):
    if frame.f_globals is not __globals__:
        return None
    tracer = __globals__.get('__pynet_tracer__')
    if tracer is None:
        return None
    from Rhino.Runtime.Code.Languages.PythonNet import CPythonTracer

    def variables():
        from System.Collections.Generic import List
        from Rhino.Runtime.Code.Execution import ExecSlot, ExecExpression
        slots = List[ExecSlot]()
        for name, value in list(frame.f_locals.items()):
            if name.startswith('__'):
                continue
            slots.Add(CPythonTracer.PyExecVariable(tracer, False, None, ExecExpression(name), value,
                                                   name, type(value).__name__, repr(value), True,
                                                   frame.f_locals is __globals__, name.startswith('_')))
        return slots

    except_id = except_message = except_trace = None
    if event == 'exception':
        except_id = arg[0].__name__
        except_message = str(arg[1])
        except_trace = ''.join(__pynet_trace_traceback__.format_exception(*arg))

    tracer.Trace(__globals__['__id__'], __pynet_trace_threading__.get_ident(),
                 frame.f_code.co_filename, frame.f_lineno, event, str(id(frame)),
                 CPythonTracer.VariableProvider(variables), __globals__.get('__transformers__'),
                 except_id, except_message, except_trace)
    return __pynet_trace__
