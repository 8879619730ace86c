# make test: builds the library, the stand-in driver, the example and the tests, then runs the tests.
# make example MODE=binary|gray|color OUT=folder: builds the example and scans the feeder with it.
NUGET_PACKAGES ?= $(HOME)/.nuget/packages
BIN = bin/Debug/net48
# Mono finds libCsd.so for DllImport("Csd.dll") on this path.
export LD_LIBRARY_PATH := $(CURDIR)/stubs:$(LD_LIBRARY_PATH)
MODE ?= binary
OUT ?= scans

.PHONY: test example

stubs/libCsd.so: stubs/csd_stub.c
	gcc -std=gnu11 -Wall -O2 -fPIC -shared -o $@ $< -ltiff -ljpeg -lpthread

test: stubs/libCsd.so
	dotnet build example/Example.csproj
	dotnet build tests/ScanCRNet.Tests.csproj
	mono $(NUGET_PACKAGES)/nunit.consolerunner/3.16.3/tools/nunit3-console.exe --inprocess --noresult tests/$(BIN)/ScanCRNet.Tests.dll

example: stubs/libCsd.so
	dotnet build example/Example.csproj
	mono example/$(BIN)/Example.exe $(MODE) $(OUT)
