/*
 * Stand-in for the Windows kernel32 private-profile calls that src/IniFileLib/IniFile.cs makes:
 * GetPrivateProfileString, WritePrivateProfileString and GetPrivateProfileInt (ANSI strings).
 * Built as libkernel32.so; Mono uses it through the dllmap for "i:kernel32.dll" in
 * EcatConsole.dll.config. It reads and writes the INI file that lpFileName names, with section
 * and key names compared without case, as Windows does.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct
{
	long line, line_end;      /* the key's line, -1 when the key is missing */
	long value, value_len;
	long section_end;         /* where a new key of the section goes, -1 when the section is missing */
} place;

/* The whole file, ended with a zero; empty when it can't be read. */
static char *load(const char *path)
{
	FILE *f = fopen(path, "rb");
	long size = 0;
	char *text;
	if (f && fseek(f, 0, SEEK_END) == 0 && (size = ftell(f)) > 0)
	{
		rewind(f);
		text = malloc(size + 1);
		size = (long)fread(text, 1, size, f);
	}
	else
	{
		text = malloc(1);
		size = 0;
	}
	if (f)
	{
		fclose(f);
	}
	text[size] = 0;
	return text;
}

static const char *skip_space(const char *s, const char *end)
{
	while (s < end && (*s == ' ' || *s == '\t'))
	{
		s++;
	}
	return s;
}

static const char *trim_end(const char *s, const char *end)
{
	while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r'))
	{
		end--;
	}
	return end;
}

static int same(const char *s, const char *end, const char *name)
{
	return (size_t)(end - s) == strlen(name) && strncasecmp(s, name, end - s) == 0;
}

static place locate(const char *text, const char *section, const char *key)
{
	place p = { -1, -1, -1, 0, -1 };
	int inside = 0;
	for (const char *line = text; *line; )
	{
		const char *end = line + strcspn(line, "\n");
		const char *next = *end ? end + 1 : end;
		const char *s = skip_space(line, end);
		const char *e = trim_end(s, end);
		const char *mark = memchr(s, *s == '[' ? ']' : '=', e - s);
		if (s < e && *s == '[')
		{
			inside = mark && same(s + 1, mark, section);
			if (inside)
			{
				p.section_end = next - text;
			}
		}
		else if (inside && mark && same(s, trim_end(s, mark), key))
		{
			const char *value = skip_space(mark + 1, e);
			p.line = line - text;
			p.line_end = next - text;
			p.value = value - text;
			p.value_len = e - value;
			return p;
		}
		else if (inside && s < e)
		{
			p.section_end = next - text;
		}
		line = next;
	}
	return p;
}

unsigned GetPrivateProfileString(const char *lpAppName, const char *lpKeyName, const char *lpDefault,
	char *lpReturnedString, int nSize, const char *lpFileName)
{
	char *text = load(lpFileName);
	place p = locate(text, lpAppName, lpKeyName);
	const char *from = p.line >= 0 ? text + p.value : (lpDefault ? lpDefault : "");
	long len = p.line >= 0 ? p.value_len : (long)strlen(from);
	if (len > nSize - 1)
	{
		len = nSize > 0 ? nSize - 1 : 0;
	}
	if (nSize > 0)
	{
		memcpy(lpReturnedString, from, len);
		lpReturnedString[len] = 0;
	}
	free(text);
	return (unsigned)len;
}

unsigned GetPrivateProfileInt(const char *lpAppName, const char *lpKeyName, int nDefault, const char *lpFileName)
{
	char *text = load(lpFileName);
	place p = locate(text, lpAppName, lpKeyName);
	int value = p.line >= 0 ? (int)strtol(text + p.value, NULL, 10) : nDefault;
	free(text);
	return (unsigned)value;
}

unsigned WritePrivateProfileString(const char *lpAppName, const char *lpKeyName, const char *lpString,
	const char *lpFileName)
{
	char *text = load(lpFileName);
	place p = locate(text, lpAppName, lpKeyName);
	long from = p.line >= 0 ? p.line : p.section_end >= 0 ? p.section_end : (long)strlen(text);
	long to = p.line >= 0 ? p.line_end : from;
	FILE *f = fopen(lpFileName, "wb");
	if (!f)
	{
		free(text);
		return 0;
	}
	fwrite(text, 1, from, f);
	if (from > 0 && text[from - 1] != '\n')
	{
		fputc('\n', f);
	}
	if (p.section_end < 0)
	{
		fprintf(f, "[%s]\n", lpAppName);
	}
	fprintf(f, "%s=%s\n", lpKeyName, lpString);
	fputs(text + to, f);
	free(text);
	return fclose(f) == 0;
}
